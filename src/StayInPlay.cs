using UnityEngine;

public class StayInPlay : MonoBehaviour
{
    public AudioSource foot;

    // Update is called once per frame
    void Update()
    {
        // Pins this object to its parent's origin every frame.
        transform.localPosition = new Vector3();
    }

    public void FootSound()
    {
        foot.Play();
    }
}

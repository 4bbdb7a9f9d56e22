using UnityEngine;

/// <summary>
/// Shakes this object around the position held when the shake was triggered, for the duration of
/// ShakeTime.
/// </summary>
public class Shake : MonoBehaviour
{
    public Vector3 ShakePlan;
    public float ShakeStrenght;
    public Cooldown ShakeTime;
    public bool Trigger;

    private Vector3 EntityOriginalPosition;
    
    public RaceCamera myCam;

    // Use this for initialization
    void Start()
    {
        // Per-axis weights for the shake; normalized so ShakeStrenght alone sets the size.
        ShakePlan.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        if (Trigger)
        {
            Trigger = false;
            TriggerShake();
        }

        if (!ShakeTime.IsOver())
        {
            ShakeEntity();
        }
    }

    //Appel la fonction avant de vouloir commencer un screenshake
    public void TriggerShake()
    {
        // Shakes are offsets from this captured position, so retriggering mid-shake captures the
        // already shaken position.
        EntityOriginalPosition = transform.position;
        ShakeTime.StartCooldown();
    }

    // effectue le screenshake en question
    private void ShakeEntity()
    {
        Vector3 temp = Random.insideUnitSphere;
        temp = temp * ShakeStrenght;
        Vector3 shake = new Vector3(ShakePlan.x * temp.x, ShakePlan.y * temp.y, ShakePlan.z * temp.z) + EntityOriginalPosition;
        // The X axis follows the race camera instead of shaking.
        shake.x = myCam.MaxX;
       
        transform.position = shake;
    }
}

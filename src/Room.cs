using UnityEngine;

/// <summary>
/// roomBounds is in the room's local space; it drives spacing and culling.
/// </summary>
public class Room : MonoBehaviour
{
    public Bounds roomBounds;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

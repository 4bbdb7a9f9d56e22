using UnityEngine;

/// <summary>
/// Holds the single power a runner carries and drops it on the action key.
/// </summary>
public class PowerBag : MonoBehaviour
{
    public Item currentItem;
    public Power currentPower;

    public Controls controls;


    // Start is called before the first frame update
    void Start()
    {
        currentPower = null;
        currentItem = null;
        controls.ActionPressed += DropCurrentPower;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CreatePower(Power power)
    {

        // Cloned as a child of the bag, then moved to world position (0, 1, 0).
        currentPower = Instantiate(power,transform);
        currentPower.transform.position = new Vector3(0,1,0);
    }

    public void DropCurrentPower()
    {
        if (currentPower != null)
        {
            currentPower.Drop();
            // Cleared so the runner can pick up another item.
            currentPower = null;
        }
        
    }
}

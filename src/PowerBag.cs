using UnityEngine;

/// <summary>
/// Holds the single power a runner carries and drops it on the action key.
/// </summary>
public partial class PowerBag : MonoBehaviour
{
    public Item currentItem;
    public Power currentPower;

    public Controls controls;


    // Start is called before the first frame update
    void Start()
    {
        currentPower = null;
        currentItem = null;
        controls.ActionPressed += UsePower;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DropCurrentPower()
    {
        if (currentPower != null)
        {
            currentPower.StartPower(Other);
            // Cleared so the runner can pick up another item.
            currentPower = null;
        }
        
    }
}

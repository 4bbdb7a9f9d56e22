using System;
using UnityEngine;

public class PowerBag : MonoBehaviour
{
    public PowerFactory PowerFactory;
    public Action<Power> PowerChanged;
    public Transform Other;

    public Power currentPower;
    public Animator animator;

    // Start is called before the first frame update
    public void Start()
    {
        // Needs a CharacterController on this object exposing controls.
        this.GetComponent<CharacterController>().controls.ActionPressed += new Action(UsePower);
    }
    
    /// <summary>
    /// Clears the power before notifying, and the null notification resets the HUD.
    /// </summary>
    public void UsePower()
    {
        if(currentPower != null)
        {
            currentPower.StartPower(Other);
            currentPower = null;
            if(PowerChanged != null)
                PowerChanged(null);
        }
    }

    //instance Object
    public void CreatePower(Power ToSpawn)
    {
        if (currentPower != null)
        {
            Destroy(currentPower);
        }

        // A new instance replaces any held power; PowerChanged must have a subscriber here.
        currentPower = PowerFactory.GetPower(ToSpawn);
        PowerChanged(currentPower);
    }
}

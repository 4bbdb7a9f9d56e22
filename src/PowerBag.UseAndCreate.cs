/*
 * Holds one power: CreatePower destroys the held one and stores and reports a fresh copy from
 * PowerFactory, while UsePower launches it at Other, then clears it and reports null.
 */
using System;
using UnityEngine;

public partial class PowerBag : MonoBehaviour
{
    public PowerFactory PowerFactory;
    public Action<Power> PowerChanged;
    public Transform Other;

    public Animator animator;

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
            Destroy(currentPower.gameObject);
        }

        currentPower = PowerFactory.GetPower(ToSpawn);
        // Needs a subscriber, since it is invoked without a null check.
        PowerChanged(currentPower);
    }
}

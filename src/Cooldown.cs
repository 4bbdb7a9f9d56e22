using UnityEngine;

/// <summary>
/// Countdown timer that other components poll with IsOver; CooldownOver fires once when the timer
/// reaches zero.
/// </summary>
public class Cooldown : MonoBehaviour {

    public System.Action CooldownStart;
    public System.Action CooldownOver;
    public float Time;
    private float CurrentCooldown;

    //Appel la fonction avant un déclencement du cooldown
    public void StartCooldown(float timeDilatation = 1)
    {
        // The dilation scales the length, e.g. Time 2 with dilation 0.5 gives 1 second.
        CurrentCooldown = Time * timeDilatation;
    }

    public bool IsOver()
    {
        // True before any start, since the count begins at zero.
        return CurrentCooldown <= 0;
    }

    // Update is called once per frame
    public void Update()
    {
        if (CurrentCooldown > 0)
        {
            CurrentCooldown -= UnityEngine.Time.deltaTime;
            if(IsOver() && CooldownOver != null)
            {
                CooldownOver();
            }
        }
    }
}

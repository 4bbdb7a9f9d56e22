/*
 * A power that, when started, jumps to the DeathTrigger under GameplayCamera, plays the main
 * camera's audio and starts a cooldown of 1. CooldownOver then plays its own sound and starts
 * homing on the target. ApplyPower plays HitSound and shakes the camera.
 */
using UnityEngine;

public class Savate : Power
{
    public float Speed;
    public Shake CameraShake;
    public Vector3 rotationAxis;

    Transform Target;
    Transform DeathWall;
    Cooldown cooldown;

    bool homing;

    public AudioSource HitSound;

    public override void ApplyPower(GameObject target)
    {
        HitSound.Play();

        CameraShake.TriggerShake();
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Replaces any inspector value; StartPower relies on DeathWall and cooldown set here, so
        // it must run after Start.
        CameraShake = GameObject.Find("GameplayCamera").GetComponent<Shake>();
        DeathWall = CameraShake.transform.Find("DeathTrigger");

        cooldown = GetComponent<Cooldown>();
        cooldown.CooldownOver += StartHoming;
    }

    public override void StartPower(Transform target)
    {
        Target = target;

        transform.position = DeathWall.position;

        Camera.main.GetComponent<AudioSource>().Play();
        cooldown.StartCooldown(1);
    }

    // Update is called once per frame
    void Update()
    {
        if(Target != null)
        {
            // Movement runs only after StartHoming has set homing.
            if (homing)
            {
                Vector3 dir = Target.position - transform.position + new Vector3(0, 2, 0);
                // Normalised, so it moves Speed units per second whatever the distance, aiming 2
                // units above the target.
                dir = dir.normalized * Speed * Time.deltaTime;
                transform.position = transform.position + dir;
                transform.Rotate(rotationAxis * 10);
            }
        }
    }

    void StartHoming()
    {
        homing = true;
        GetComponent<AudioSource>().Play();
    }
}

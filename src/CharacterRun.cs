/*
 * Pushes the rigidbody along Direction every frame and caps horizontal speed at MaxSpeed. An
 * obstacle hit stops it and zeroes CurrentSpeed until the cooldown's CooldownOver event restores
 * Speed.
 */
using UnityEngine;

/// Handles character movement and obstacle collision.
public class CharacterRun : MonoBehaviour
{
    public CharacterState CState;
    public int Speed = 10;
    public float MaxSpeed;
    public Vector3 Direction;
    public Cooldown ColissionCooldown;
    public CapsuleCollider Collider;
    private int CurrentSpeed;
    private void Start()
    {
        ColissionCooldown.CooldownOver += ColissionCooldownEnded;
        CurrentSpeed = Speed;
    }

    private void Update()
    {
        // Vertical velocity is dropped so falling or jumping doesn't count against the cap.
        Vector3 speed = new Vector3(CState.RigidBody.velocity.x, 0, CState.RigidBody.velocity.z);
        if (speed.magnitude < MaxSpeed)
        {
            CState.RigidBody.AddForce(Direction * CurrentSpeed * Time.deltaTime, ForceMode.Impulse);
        }
        else
        {
            Vector3 vel = CState.RigidBody.velocity;
            // Keeps the horizontal heading rescaled to MaxSpeed and leaves vertical velocity
            // alone, e.g. (6,2,8) with MaxSpeed 5 becomes (3,2,4).
            CState.RigidBody.velocity = new Vector3(speed.normalized.x * MaxSpeed, vel.y, speed.normalized.z * MaxSpeed);
        }
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Obstacle"))
        {
            Colission();
        }
    }
    public void Colission()
    {
        // Hits during a running cooldown are ignored, so repeated contacts don't restart the stop.
        if (ColissionCooldown.IsOver())
        {
            ColissionCooldown.StartCooldown(1);
            CState.RigidBody.velocity=Vector3.zero;
            CurrentSpeed = 0;
        }
    }
    private void ColissionCooldownEnded()
    {
        CurrentSpeed = Speed;
    }
}

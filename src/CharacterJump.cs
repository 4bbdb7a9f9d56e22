/*
 * Hooks Jump to the shared Controls and pushes the Rigidbody up when CharacterState reports
 * ground.
 */
using UnityEngine;

public class CharacterJump : MonoBehaviour {
    public int JumpForce = 20;
    public ForceMode JumpForceMode;
    public CharacterState CState;

    // Use this for initialization
    public void Start ()
    {
        CState.Controls.JumpPressed += Jump;
	}

    public void Jump()
    {
        if (CState.Grounded)
        {
            CState.RigidBody.AddForce(Vector3.up * JumpForce, JumpForceMode);
            // Clearing Grounded at once blocks a second push before the next FixedUpdate raycast.
            CState.Grounded = false;
        }
    }
}

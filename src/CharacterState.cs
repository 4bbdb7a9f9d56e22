using UnityEngine;

/// <summary>
/// Shared data for the ability components; Grounded is refreshed each physics step by a short
/// downward raycast.
/// </summary>
public class CharacterState : MonoBehaviour {
    public Controls Controls;
    public Rigidbody RigidBody;
    public LayerMask GroundedLayer;
    public bool Grounded = true;
    public bool Crouched;

	// Use this for initialization
	private void Start ()
    {
		
	}
	
	// Update is called once per frame
	private void Update ()
    {
		
	}

    private void FixedUpdate()
    {
        // Casts 0.2 from 0.1 above the origin, catching ground up to 0.1 below.
        Grounded = Physics.Raycast(new Ray(transform.position + new Vector3(0,0.1f,0), -Vector3.up), 0.2f, GroundedLayer);
    }
}

/*
 * Polls the keyboard each frame and raises one delegate per mapped key; GetKeyDown and GetKeyUp
 * are true only on the frame of the change, so each press or release fires once. CrouchKey drives
 * both CrouchPressed and CrouchReleased, and a delegate with no subscriber is skipped.
 */
using UnityEngine;

public class Controls : MonoBehaviour {
    public System.Action JumpPressed;
    public System.Action CrouchPressed;
    public System.Action ActionPressed;
    public System.Action SwipeLeftPressed;
    public System.Action SwipeRightPressed;
    public System.Action CrouchReleased;

    public KeyCode JumpKey;
    public KeyCode CrouchKey;
    public KeyCode SwipeLeftKey;
    public KeyCode SwipeRightKey;
    public KeyCode ActionKey;

    private void Update()
    {
        // Checks run in this order, so keys pressed in the same frame fire jump before crouch and
        // swipes.
        if (JumpPressed != null && Input.GetKeyDown(JumpKey))
        {
            JumpPressed();
        }
        if (CrouchPressed != null && Input.GetKeyDown(CrouchKey))
        {
            CrouchPressed();
        }
        if (ActionPressed != null && Input.GetKeyDown(ActionKey))
        {
            ActionPressed();
        }
        if (CrouchReleased != null && Input.GetKeyUp(CrouchKey))
        {
            CrouchReleased();
        }
        if (SwipeLeftPressed != null && Input.GetKeyDown(SwipeLeftKey))
        {
            SwipeLeftPressed();
        }
        if (SwipeRightPressed != null && Input.GetKeyDown(SwipeRightKey))
        {
            SwipeRightPressed();
        }
    }
}

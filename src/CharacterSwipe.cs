/*
 * Subscribes its two swipe handlers, whose bodies are empty, to the Controls held by
 * CharacterState.
 */
using UnityEngine;

public class CharacterSwipe : MonoBehaviour {
    public CharacterState CState;

	public void Start ()
    {
        CState.Controls.SwipeLeftPressed += SwipeLeft;
        CState.Controls.SwipeRightPressed += SwipeRight;
	}

    public void SwipeLeft()
    {
    }

    public void SwipeRight()
    {
    }
}

/*
 * Component holding a CharacterState reference; its Start has no body.
 */
using UnityEngine;

public class CharacterCrouch : MonoBehaviour
{
    public CharacterState CState;

    public void Start()
    {
    }
}

/*
 * Abstract power carrying a HUD texture; subclasses implement both entry points.
 */
using UnityEngine;

public abstract class Power: MonoBehaviour
{
    public Texture2D VisualPower;

    public abstract void StartPower(Transform target);
    public abstract void ApplyPower(GameObject target);
}

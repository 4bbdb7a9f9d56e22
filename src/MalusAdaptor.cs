/*
 * Holds a multiplier that MalusManager writes each frame for one racer.
 */
using UnityEngine;

public class MalusAdaptor : MonoBehaviour
{
    public float MalusMultiplicator;
}

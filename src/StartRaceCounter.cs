/*
 * Holds only a public RaceManager reference and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartRaceCounter : MonoBehaviour
{
    public RaceManager race;
}

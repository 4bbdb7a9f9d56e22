/*
 * Returns a new instance cloned from the given power prefab.
 */
using UnityEngine;

public class PowerFactory : MonoBehaviour
{
    public Power GetPower(Power ToSpawn)
    {
        return Instantiate(ToSpawn);
    }
}

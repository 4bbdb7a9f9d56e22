/*
 * Pickup data: GetPower hands the assigned Power to whoever collects it.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public Power ToSpawn;

    public Power GetPower()
    {
        return ToSpawn;
    }
}

/*
 * Raises RunnerKilled, passing the entering object, whenever a collider tagged Player enters this
 * trigger and the event has subscribers.
 */
using UnityEngine;


public class DeathTrigger : MonoBehaviour
{
    public delegate void RunnerKilledHandler(GameObject KilledPlayer);
    public event RunnerKilledHandler RunnerKilled;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player") && RunnerKilled != null)
        {
            RunnerKilled(other.gameObject);
        }
    }
}

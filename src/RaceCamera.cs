/*
 * Each frame, moves this object's x to the furthest racer's x, keeping y and z.
 */
using UnityEngine;

public class RaceCamera: MonoBehaviour
{
    public GameObject[] racers;

    public float MaxX;

    // Update is called once per frame
    void Update()
    {
        // Because this starts from 0, racers all behind x = 0 leave the camera at 0.
        MaxX = 0;
        foreach (var racer in racers)
        {
            if (racer.transform.position.x > MaxX)
            {
                MaxX = racer.transform.position.x;
            }
        }

        var temp = this.transform.position;
        temp.x = MaxX;
        this.transform.position = temp;
    }
}

/*
 * Each frame, gives the adaptor further along x a multiplier that grows with the x gap between the
 * two, and resets the other adaptor to NoAdaptation.
 */
using UnityEngine;

public class MalusManager : MonoBehaviour
{
    public float NoAdaptation = 1;
    public float SmallAdaptation = 1.15f;
    public float BigAdaptation = 1.25f;

    public float SmallAdaptationDistance = 10;
    public float BigAdaptationDistance = 15;

    public MalusAdaptor adaptor_p1;
    public MalusAdaptor adaptor_p2;

    void Update()
    {
        var distanceBetweenRacers = Mathf.Abs(adaptor_p1.transform.position.x - adaptor_p2.transform.position.x);

        var adaptMultiplicator = NoAdaptation;

        if (distanceBetweenRacers > SmallAdaptationDistance)
        {
            adaptMultiplicator = SmallAdaptation;
        }

        // Tested after the small threshold so it wins: with the defaults a gap of 12 gives 1.15
        // and a gap of 20 gives 1.25.
        if (distanceBetweenRacers > BigAdaptationDistance)
        {
            adaptMultiplicator = BigAdaptation;
        }

        // Ties go to the else branch.
        if (adaptor_p1.transform.position.x > adaptor_p2.transform.position.x)
        {
            adaptor_p1.MalusMultiplicator = adaptMultiplicator;
            adaptor_p2.MalusMultiplicator = NoAdaptation;
        }
        else
        {
            adaptor_p1.MalusMultiplicator = NoAdaptation;
            adaptor_p2.MalusMultiplicator = adaptMultiplicator;
        }
    }
}

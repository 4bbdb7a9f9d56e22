/*
 * Runs the race states. Start subscribes to the death trigger and pairs each offscreen indicator,
 * hidden, with the racer at its index. While Starting, Update counts up to StartCountdownDuration,
 * then starts each racer, enters Racing and raises RaceStarted. While Racing it shows a racer's
 * indicator when that racer leaves the main camera's viewport and hides it on return. DangerLevel
 * scores how near the first two racers are to the death trigger.
 */
using UnityEngine;

public class RaceManager : MonoBehaviour
{
    public enum States
    {
        Starting,
        Racing,
        Finished,
    };

    public delegate void RaceStartedHandler();
    public event RaceStartedHandler RaceStarted;

    public DeathTrigger deathTrigger;
    public GameObject[] racers;

    public OffscreenIndicator[] offscreenIndicators;

    States currentState_;

    float startTimer_;

    public float StartCountdownDuration;

    public float StartRacingCounter
    {
        get
        {
            // Seconds left in the countdown, never below 0: a duration of 3 and a timer of 1.2
            // give 1.8.
            return Mathf.Max(0.0f, StartCountdownDuration - startTimer_);
        }
    }

    float MapDeathDistanceToDangerLevel(float deathDistance)
    {
        // Piecewise linear: distance 0 gives 1, 6 gives 0.8, 9 gives 0.5, and 12 or more gives 0;
        // e.g. 7.5 gives 0.65. Lerp clamps t, so negative distances give 1.
        if (deathDistance < 6)
        {
            return Mathf.Lerp(1, 0.8f, deathDistance / 6);
        }
        else if (deathDistance < 9)
        {
            return Mathf.Lerp(0.8f, 0.5f, (deathDistance - 6) / 3);
        }
        else if (deathDistance < 12)
        {
            return Mathf.Lerp(0.5f, 0, (deathDistance - 9) / 3);
        }
        else
        {
            return 0;
        }
    }

    float GetDangerLevelFor(GameObject racer)
    {
        // Compute distance
        Vector3 racerPos = racer.transform.position;
        Vector3 killerPos = deathTrigger.transform.position;
        // Only x counts; the value is negative when the racer is behind the trigger.
        float deathDistance = racerPos.x - killerPos.x;

        // Determine danger level
        return MapDeathDistanceToDangerLevel(deathDistance);
    }

    public float DangerLevel
    {
        get
        {
            // Takes the higher level of the first two racers, so racers needs at least two
            // entries, then rescales it: 0.6967 maps to 0, 1 to about 4.41 and 0 to about -0.37.
            return (Mathf.Exp((Mathf.Max(GetDangerLevelFor(racers[0]), GetDangerLevelFor(racers[1])) - 0.6967f) / 0.11830002f) - 1) / Mathf.Exp(1);
        }
    }
    public States CurrentState
    {
        get
        {
            return currentState_;
        }
    }
    
    // Start is called before the first frame update
    void Start()
    {
        deathTrigger.RunnerKilled += OnRunnerKilled;

        // This indexes racers by indicator count, and ManageRacersOffscreenIndicators indexes
        // indicators by racer count, so both arrays must be the same length.
        for (int i = 0; i < offscreenIndicators.Length; i++)
        {
            offscreenIndicators[i].targetObject = racers[i];
            offscreenIndicators[i].gameObject.SetActive(false);
        }

        currentState_ = States.Starting;
        startTimer_ = 0;
    }

    void StartRace()
    {
        foreach (var runner in racers)
        {
            runner.GetComponent<CharacterController>().StartRacing();
        }

        currentState_ = States.Racing;

        if (RaceStarted != null)
        {
            RaceStarted.Invoke();
        }
    }

    void UpdateStarting()
    {
        startTimer_ += Time.deltaTime;

        if (startTimer_ >= StartCountdownDuration)
        {
            StartRace();
        }
    }

    void UpdateRacing()
    {
        ManageRacersOffscreenIndicators();
    }

    void UpdateFinishing()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (CurrentState)
        {
            case States.Starting:
                UpdateStarting();
                break;

            case States.Racing:
                UpdateRacing();
                break;

            case States.Finished:
                UpdateFinishing();
                break;
        }
    }

    void SpawnOffscreenIndicatorFor(int racerIndex)
    {
        offscreenIndicators[racerIndex].gameObject.SetActive(true);
    }
    void DespawnOffscreenIndicatorFor(int racerIndex)
    {
        offscreenIndicators[racerIndex].gameObject.SetActive(false);
    }

    void ManageRacersOffscreenIndicators()
    {
        for (int i = 0; i < racers.Length; i++)
        {
            bool onScreen = IsObjectOnScreen(racers[i]);
            bool indicatorActive = offscreenIndicators[i].gameObject.activeSelf;

            // Acts only when the indicator state disagrees with visibility, so SetActive is called
            // only on changes.
            bool objectJustGotOffscreen = !onScreen && !indicatorActive;
            bool objectJustGotOnscreen = onScreen && indicatorActive;

            if (objectJustGotOffscreen)
            {
                SpawnOffscreenIndicatorFor(i);
            }
            else if (objectJustGotOnscreen)
            {
                DespawnOffscreenIndicatorFor(i);
            }
        }
    }

    bool IsObjectOnScreen(GameObject gameObject)
    {
        var viewportPosition = Camera.main.WorldToViewportPoint(gameObject.transform.position);
        // Strict viewport bounds on the racer's pivot only, so a racer exactly on an edge counts
        // as off screen.
        return viewportPosition.x > 0
            && viewportPosition.x < 1
            && viewportPosition.y > 0
            && viewportPosition.y < 1;
    }

    void OnRunnerKilled(GameObject KilledRunner)
    {
    }
}

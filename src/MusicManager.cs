/*
 * Drives the stress music layer from the race danger level each frame while in the Racing state,
 * and plays a random victory jingle on request.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour {

    enum States { PlayJingle, Racing};
    private States currentState;

    public AudioMixer mixer;

    public float minStressVolume = -20;
    public float maxStressVolume;

    public AudioClip[] victoryJingles;
    public AudioSource jingleSource;

    public RaceManager race;

    #region Unity messages
    private void Start()
    {
        currentState = States.Racing;
    }

    private void UpdateStressVolume()
    {
        var stressMixerGroup = mixer.FindMatchingGroups("Master/Music/Stress")[0];
        // Mathf.Lerp clamps DangerLevel to 0..1: with min -20, max 0 and danger 0.25 the layer
        // sits at -15.
        var stressVolume = Mathf.Lerp(minStressVolume, maxStressVolume, race.DangerLevel);
        // SetFloat reaches only parameters exposed on the mixer and returns false otherwise.
        var succes = mixer.SetFloat("StressLayerVolume", stressVolume);
        if(!succes)
        {
            Debug.LogError("Couldn't find StressLayerVolume property in audi mixer");
        }
    }

    private void UpdateRacing()
    {
        UpdateStressVolume();
    }

    private void UpdateJingle()
    {
        //Nothing to do
    }

    private void Update()
    {
        switch (currentState)
        {
            case States.PlayJingle:
                UpdateJingle();
                break;
            case States.Racing:
                UpdateRacing();
                break;
        }
    }
    #endregion

    private void LoadNextVictoryJingle()
    {
        // The integer Range excludes its upper bound, so any index in the array can be picked; the
        // array needs at least one clip.
        int index = Random.Range(0, victoryJingles.Length);
        jingleSource.clip = victoryJingles[index];
    }

    public void PlayJingle()
    {
        LoadNextVictoryJingle();
        jingleSource.Play();
    }
}

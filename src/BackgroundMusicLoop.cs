/*
 * Loops one clip without a gap by alternating two AudioSources under a child object. Awake builds
 * and configures both. Update watches the current source: when it passes loopTime, the back source
 * starts at the overshoot and swapping is set, and once the current source stops on its own the
 * two roles flip. The public controls act on both sources while a swap is in progress, so the
 * overlapping sources stay in step.
 */
using UnityEngine;
using UnityEngine.Audio;

public class BackgroundMusicLoop : MonoBehaviour
{
    private GameObject audioObject;
    private AudioSource[] audioSources;
    private int currentTrack;
    private bool swapping;
    private bool paused;

    public AudioMixerGroup output;
    public AudioClip clip;
    public bool playOnAwake;
    public float loopTime;
    public float startTime;

    public bool IsSwapping
    {
        get { return swapping; }
    }

    private AudioSource CurrentTrack
    {
        get { return audioSources[currentTrack]; }
    }

    private AudioSource BackTrack
    {
        // With two sources, current index 0 gives back index 1, and 1 gives back 0.
        get { return audioSources[(currentTrack + 1)%2];  }
    }

    private void PrepareAudioSources()
    {
        foreach(AudioSource source in audioSources)
        {
            source.clip = clip;
            source.outputAudioMixerGroup = output;
        }
    }

    private void CreateAudioSources()
    {
        audioObject = new GameObject();
        audioObject.transform.name = "Audio Sources";
        audioSources = new AudioSource[2];
        GameObject inner = new GameObject();
        audioSources[0] = inner.AddComponent<AudioSource>();
        GameObject back = new GameObject();
        audioSources[1] = back.AddComponent<AudioSource>();
        audioObject.transform.SetParent(transform);
        inner.transform.SetParent(audioObject.transform);
        back.transform.SetParent(audioObject.transform);
    }

    private void PrepareTracks()
    {
        currentTrack = 0;
    }

    #region Unity messages
    /// <summary>
    /// Awake runs before Start, so this clears swapping after any playOnAwake start; Update has not
    /// run yet, so no swap is lost.
    /// </summary>
    private void Start()
    {
        swapping = false;
    }

    private void Awake()
    {
        CreateAudioSources();
        PrepareAudioSources();
        PrepareTracks();

        if (playOnAwake)
        {
            // Only the first source gets startTime; later loops begin at the overshoot.
            CurrentTrack.time = startTime;
            Play();
        }
    }

    #endregion

    #region Interface
    public void Play()
    {
        paused = false;
        if (IsSwapping)
        {
            BackTrack.Play();
        }

        CurrentTrack.Play();
    }

    public void Pause()
    {
        paused = true;
        if(IsSwapping)
        {
            BackTrack.Pause();
        }

        CurrentTrack.Pause();
    }

    public void UnPause()
    {
        paused = false;
        if(IsSwapping)
        {
            BackTrack.UnPause();
        }

        CurrentTrack.UnPause();
    }

    public void Stop()
    {
        paused = false;
        if(IsSwapping)
        {
            BackTrack.Stop();
        }

        CurrentTrack.Stop();
    }
    #endregion

    /// <summary>
    /// Rewinds and stops the finished source so it is ready to be the next back track, then flips
    /// the index.
    /// </summary>
    private void SwapWithBackSource()
    {
        CurrentTrack.time = 0;
        CurrentTrack.Stop();
        currentTrack = (currentTrack + 1) % 2;
        swapping = false;
    }

    #region Unity messages
    private void Update()
    {
        if(CurrentTrack.time >= loopTime && !IsSwapping)
        {
            // Starting at the overshoot keeps the timing: loopTime 30 and a current time of 30.02
            // start the back source at 0.02.
            var remainder = CurrentTrack.time - loopTime;
            BackTrack.time = remainder;
            BackTrack.Play();
            swapping = true;
        }

        // The swap completes only once the old source has played to its own end, which lets its
        // tail overlap the new start; a paused source has not ended.
        if(swapping && !paused && !CurrentTrack.isPlaying)
        {
            SwapWithBackSource();
        }
    }
    #endregion

}

/*
 * Plays a one-shot intro clip on an AudioSource it creates in Awake and, once that clip has played
 * past startLoopTime, starts the linked BackgroundMusicLoop a single time. Play reassigns the clip
 * first, so a clip set on the component later is the one heard; SetupEnd sets it before calling
 * Play.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioPrefix : MonoBehaviour
{
    private AudioSource source;
    private bool started;

    public AudioMixerGroup outputAudioMixerGroup;
    public AudioClip clip;
    public BackgroundMusicLoop loop;
    public float startLoopTime;
    public bool playOnAwake;

    private void CreateAudioSource()
    {
        GameObject sourceGameObject = new GameObject();
        sourceGameObject.transform.name = "Source";
        source = sourceGameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.outputAudioMixerGroup = outputAudioMixerGroup;
    }

    #region Unity messages
    private void Awake()
    {
        CreateAudioSource();
        started = false;

        if (playOnAwake)
        {
            Play();
        }
    }
    #endregion

    #region Interface
    public void Play()
    {
        source.clip = clip;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    public void Pause()
    {
        source.Pause();
    }

    public void UnPause()
    {
        source.UnPause();
    }
    #endregion

    #region Unity messages
    private void Update()
    {
        // started is never cleared, so the loop is triggered at most once per component.
        if(!started && source.isPlaying && source.time >= startLoopTime)
        {
            loop.Play();
            started = true;
        }
    }
    #endregion
}

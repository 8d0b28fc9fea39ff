/*
 * Plays one-shot Unity audio clips through three serialized AudioSources. Each method swaps its
 * source's clip and restarts it, so sounds on separate sources can overlap.
 */
using UnityEngine;

public class AudioEffect : SingletonMono<AudioEffect>
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioSource audioSource2;
    [SerializeField] AudioSource audioLongSource;
    public AudioClip levelUpSound;

    /// <summary>
    /// A null clip is ignored and leaves the current playback running. Otherwise the clip replaces
    /// whatever this source was playing.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        if (clip == null)
        {
            return;
        }
        audioSource.volume = volume;
        audioSource.clip = clip;
        audioSource.loop = false;
        audioSource.Play();
    }
    public void PlaySound2(AudioClip clip, float volume = 1f)
    {
        if (clip == null)
        {
            return;
        }
        audioSource2.volume = volume;
        audioSource2.clip = clip;
        audioSource2.loop = false;
        audioSource2.Play();
    }

    public void PlayLongSound(AudioClip clip, float volume = 1f)
    {
        if (clip == null)
        {
            return;
        }
        audioLongSource.volume = volume;
        audioLongSource.clip = clip;
        audioLongSource.loop = false;
        audioLongSource.Play();
    }

    /// <summary>
    /// Only the first and long sources are stopped; audioSource2 keeps playing.
    /// </summary>
    public void StopSound()
    {
        audioSource.Stop();
        audioLongSource.Stop();
    }
}

using IXBERO.Core;
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, while the player has them on.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PELNEZAAudioManager : SingletonMonobehaviour<PELNEZAAudioManager>
{
    /// <summary>
    /// The sound of each clip, by the clip's number; a clip without one plays silence.
    /// </summary>
    [SerializeField] private AudioClip[] _clips;

    public void PlayClip(Clip clip)
    {
        if (!Singleton<PELNEZASettings>.Instance.SoundEffectsEnabled)
            return;

        var index = (int)clip;
        var audioClip = index < _clips.Length && _clips[index] != null ? _clips[index] : new AudioClip { name = clip.ToString() };
        GetComponent<AudioSource>().PlayOneShot(audioClip);
    }

    public void PlayClip(AudioClip clip, float volume)
    {
        if (Singleton<PELNEZASettings>.Instance.SoundEffectsEnabled)
            GetComponent<AudioSource>().PlayOneShot(clip, volume);
    }
}

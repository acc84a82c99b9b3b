using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sounds and the background music as the settings allow.
/// </summary>
public class AudioUtility : Singleton<AudioUtility>
{
    public AudioSource curBgMusic;
    private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

    public static AudioUtility GetSound()
    {
        return Instance;
    }

    public static AudioUtility GetMusic()
    {
        return Instance;
    }

    /// <summary>
    /// Plays the clip at a Resources path unless sound is off, and returns its source either way.
    /// </summary>
    public AudioSource Play(string path)
    {
        AudioSource source;
        if (!sources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load(path) as AudioClip;
            sources[path] = source;
        }
        if (SCR_Gameplay.instance.isSoundOn)
        {
            source.Play();
        }
        return source;
    }

    public void playBGMusic()
    {
        curBgMusic = SCR_Gameplay.instance.backgroundMusic;
        if (SCR_Gameplay.instance.isMusicOn)
        {
            curBgMusic.loop = true;
            curBgMusic.Play();
        }
    }
}

// Stand-in for the outside sound manager: there is no audio device, so it keeps which loops play
// and prints what it plays, at the volume of the game's SoundVolume preference: at 0 it prints none.
using System.Collections.Generic;
using UnityEngine;

public class RefAudioClip
{
    public string name;

    public RefAudioClip(string name) { this.name = name; }
}

public class AudioClipConfig
{
    public RefAudioClip clip;
    public bool isPlaying;
}

public class SoundEventManager
{
    public static readonly SoundEventManager I = new SoundEventManager();
    readonly Dictionary<RefAudioClip, AudioClipConfig> configs = new Dictionary<RefAudioClip, AudioClipConfig>();

    public AudioClipConfig findcfg(RefAudioClip clip)
    {
        if (!configs.TryGetValue(clip, out AudioClipConfig cfg))
            configs[clip] = cfg = new AudioClipConfig { clip = clip };
        return cfg;
    }

    public void Play(RefAudioClip clip, float delay)
    {
        Play(findcfg(clip), delay);
    }

    static bool Heard { get { return PlayerPrefs.GetFloat("SoundVolume", 1f) > 0; } }

    public void Play(AudioClipConfig cfg, float delay)
    {
        if (Heard)
            Debug.Log("sound: " + cfg.clip.name);
    }

    public void PlayLoop(AudioClipConfig cfg, float delay, float fade)
    {
        cfg.isPlaying = true;
        if (Heard)
            Debug.Log("sound loop: " + cfg.clip.name);
    }

    public void StopLoop(AudioClipConfig cfg, float fade)
    {
        cfg.isPlaying = false;
    }
}

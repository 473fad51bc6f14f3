/*
 * Indexes the AudioSources on this object by the name of each one's clip, so that other code can
 * play, delay, stop, query or fetch a sound by that name. An unknown name does nothing, or returns
 * false or null. A parallel list keeps the same sources in component order for PlayRandom.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour
{
    private Dictionary<string, AudioSource> audios_;
    private List<AudioSource> audioList_ = new List<AudioSource>();

    void Awake()
    {
        audios_ = new Dictionary<string, AudioSource>();

        // fill it up
        AudioSource[] audio = GetComponents<AudioSource>();
        foreach (var src in audio)
        {
            if (src != null)
            {
                // Dictionary.Add throws on a repeated key, so no two sources on this object may
                // share a clip name.
                audios_.Add(src.clip.name, src);
                audioList_.Add(src);
            }
        }
    }

    public bool IsPlaying(string name)
    {
        if (audios_.ContainsKey(name))
        {
            return audios_[name].isPlaying;
        }
        return false;
    }

    public void Play(string name)
    {
        if (audios_.ContainsKey(name))
        {
            audios_[name].Play();
        }        
    }

    public void PlayDelayed(string name, float seconds)
    {
        if (audios_.ContainsKey(name))
        {
            audios_[name].PlayDelayed(seconds);
        }
    }

    public void Stop(string name)
    {
        if (audios_.ContainsKey(name))
        {
            audios_[name].Stop();
        }
    }
    public AudioSource Get(string name)
    {
        if (audios_.ContainsKey(name))
        {
            return audios_[name];
        }
        return null;
    }

    public void PlayRandom()
    {
        // The integer form of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count-1. With no sources, index 0 is out of range.
        int rand = Random.Range(0, audios_.Count);
        audioList_[rand].Play();
    }
}

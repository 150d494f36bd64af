/*
 * Gives each named Sound its own AudioSource on this object in Awake, copying clip, volume, pitch
 * and looping, then starts the one named "Music"; Play and Stop find a sound by name and drive
 * that source.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Sound
{
    
    public string name;

    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;
    [Range(0.1f, 3f)]
    public float pitch;

    public bool isLooping;

    [HideInInspector]
    public AudioSource source;

}

[System.Serializable]
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager instance;

    void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.isLooping;

            
        }
        Play("Music");
    }

    public void Play(string name)
    {
        // Array.Find returns the first match, so duplicate names reach only the first entry; an
        // unknown name just logs a warning.
        Sound sound = Array.Find(sounds, sound => sound.name == name);
        if(sound == null)
        {
            Debug.LogWarning("Sound not found");
            return;
        }
        sound.source.Play();
    }

    // Stop sound
    public void Stop(string name)
    {
        Sound sound = Array.Find(sounds, sound => sound.name == name);
        if(sound == null)
        {
            Debug.LogWarning("Sound not found");
            return;
        }
        sound.source.Stop();
    }
}

/*
 * Gives each configured Sound its own AudioSource on this object at load, so other scripts can
 * then play any of them by name.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
        }
    }

    public void Play(string name)
    {
        // Linear search for the first Sound whose name matches exactly, including case.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Play();
    }
}

/*
 * Gives each serialized sound its own AudioSource in Awake, copying its clip, volume, pitch and
 * loop, then plays, stops or mutes those sources by looking sounds up by name. Start plays the
 * track named Theme followed by the number GlobalManager gives for the selected theme, such as
 * Theme2.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name. Like GlobalManager it survives scene loads, and the first one
/// stays.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField]
    private Sound[] sounds;

    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            // A second copy, such as the one built when the menu loads again, destroys its object
            // and returns before adding any sources.
            Destroy(gameObject);
            return;
        }

        foreach (Sound sound in sounds)
        {
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;
        }
    }

    private void Start()
    {
        Play("Theme" + GlobalManager.Instance.GetThemeSelected());
    }

    public void Play(string _name)
    {
        Sound sound = FindSound(_name);

        if (sound != null)
        {
            sound.source.Play();
        }
    }

    public void Stop(string _name)
    {
        Sound sound = FindSound(_name);

        if (sound != null)
        {
            sound.source.Stop();
        }
    }

    /// <summary>
    /// Mutes every source, sound effects as well as themes.
    /// </summary>
    public void MuteAllMusic(bool _boolean)
    {
        foreach (Sound sound in sounds)
        {
            sound.source.mute = _boolean;
        }
    }

    /// <summary>
    /// An unknown name is logged and gives null.
    /// </summary>
    private Sound FindSound(string _name)
    {
        // When two sounds share a name, the first entry wins.
        Sound sound = System.Array.Find(sounds, s => s.name == _name);

        if (sound == null)
        {
            Debug.Log("Sound: " + _name + " not found");
        }

        return sound;
    }
}

/*
 * Plays named clips. PlaySound looks up a SoundEntry by key in the Inspector list and plays it
 * once on the given AudioSource with a small random pitch change. Each Play method pairs a fixed
 * key with a dedicated source and volume. UI and event sounds use 10, and monkey sounds use 1 on
 * the shared monkey source.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    [Header("General")]
    public AudioSource uiAudioSource;
    public AudioSource playAudioSouce;
    public AudioSource instantAudioSouce;
    public AudioSource nukeAudioSouce;
    public AudioSource fineAudioSouce;
    public AudioSource breakAudioSouce;
    public AudioSource monkeyAudioSouce;

    [Header("Sounds")]
    public List<SoundEntry> sounds;


    private void Awake()
    {
        // Awake always replaces the instance, while KeepAlive keeps the current instance and
        // destroys any other.
        instance = this;
    }

    public void KeepAlive()
    {
        // Also keeps this object when it already is the instance, which after its own Awake is the
        // case.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //Play

    public void PlaySound(string key, AudioSource audioSource, float volume)
    {
        // Zero or negative volume is rejected with a warning before any lookup.
        if (volume <= 0f)
        {
            Debug.LogWarning($"Volume for sound '{key}' is 0 or below.");
            return;
        }

        // Find returns the first entry with a matching key, so any later duplicate is never
        // played.
        SoundEntry entry = sounds.Find(s => s.key == key);
        if (entry == null || entry.clip == null)
        {
            Debug.LogWarning($"Sound with key '{key}' not found.");
            return;
        }

        // Volume and pitch are set on the source itself and stay for later sounds on it; pitch
        // varies between 0.9 and 1.1.
        audioSource.volume = volume;
        audioSource.pitch = 1 + Random.Range(-0.1f, 0.1f);
        audioSource.PlayOneShot(entry.clip);
    }

    //General

    public void PlayMenuClick()
    {
        // Keys must match the entries in sounds exactly, or only a warning is logged.
        PlaySound("MenuClick", uiAudioSource, 10);
    }

    public void PlayPlay()
    {
        PlaySound("Play", playAudioSouce, 10);
    }

    public void PlayInstantKill()
    {
        PlaySound("InstantKill", instantAudioSouce, 10);
    }

    public void PlayBreak()
    {
        PlaySound("Break", breakAudioSouce, 10);
    }

    public void PlayNuke()
    {
        PlaySound("Nuke", nukeAudioSouce, 10);
    }

    public void PlayFine()
    {
        PlaySound("Fine", fineAudioSouce, 10);
    }

    public void PlayBasicM()
    {
        PlaySound("BasicM", monkeyAudioSouce, 1);
    }

    public void PlayCyberM()
    {
        PlaySound("CyberM", monkeyAudioSouce, 1);
    }

    public void PlayEnforcerM()
    {
        PlaySound("EnforcerM", monkeyAudioSouce, 1);
    }

    public void PlayGunM()
    {
        PlaySound("GunM", monkeyAudioSouce, 1);
    }

    public void PlayLazyM()
    {
        PlaySound("LazyM", monkeyAudioSouce, 1);
    }

    public void PlayThiefM()
    {
        PlaySound("ThiefM", monkeyAudioSouce, 1);
    }
}

/*
 * A serializable pair linking a lookup key to an audio clip for SoundManager.
 */
using UnityEngine;

[System.Serializable]
public class SoundEntry
{
    public string key;
    public AudioClip clip;
}

/*
 * Serializable entry pairing a name and music style with an audio clip.
 */
using UnityEngine;

[System.Serializable]
public class Track
{
    public string name;
    public MusicStyle style;
    public AudioClip clip;
}

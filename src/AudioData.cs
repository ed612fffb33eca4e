using System;
using UnityEngine;

/// <summary>
/// One entry of AudioSequencePlayer's play list; a negative EndFrame plays the whole clip.
/// </summary>
[Serializable]
public class AudioData
{
    public AudioClip Clip;
    public bool Loop;
    public float EndFrame = -1;
}

/*
 * Marks an AudioSource's GameObject as SFX or music for AudioManager's volume grouping.
 */
using JetBrains.Annotations;
using UnityEngine;

public class AudioSourceTag : MonoBehaviour
{
    public AudioTypeEnums AudioType;
}

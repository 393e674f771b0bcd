/*
 * Keeps one AudioManager alive across scene loads through a static instance, and plays bgMusic on
 * the music source at start. AudioManagerFinder sorts every AudioSourceTag in the scene into SFX
 * or music lists and sets their volumes from the stored slider values. StartFadeOut ramps the
 * music source to silence over fadeOutDuration and then stops it. PlaySFX plays one-shot clips
 * through the SFX source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TMPro;

using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Playables;
using UnityEngine.Video;
using UnityEngine.Networking;
using JetBrains.Annotations;
public class AudioManager : MonoBehaviour
{
    [Header(("Audio Source"))]
    [SerializeField] 
    private AudioSource musicSource;  
    [SerializeField] 
    private AudioSource sfxSource;  
    public AudioSource AudioSource;
    public AudioSourceTag[] audioSourceTags;
    public List<AudioSource> SfxList ;
    public List<AudioSource> MusicList ;
    public float fadeOutDuration = 2f;
    public AudioClip bgMusic;

    //singleton
    public static AudioManager instance;
    private bool isFadingOut = false;
     public float SFXsliderValue;
     public float MusicsliderValue;
    
    private void Awake()
    {
        // The first instance wins. Any later copy, for example one placed in a scene loaded
        // afterwards, destroys its whole GameObject in Awake.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        if (musicSource != null)
        {
            musicSource.clip = bgMusic;
            musicSource.Play();
        }
    }
    public void AudioManagerFinder()
    {
         audioSourceTags = FindObjectsOfType<AudioSourceTag>();

        // Entries are only appended, so a second call adds the same sources to the lists again.
        // Any tag that is not SFX counts as music. Each tagged object needs its own AudioSource.
        foreach (AudioSourceTag audioSourceTag in audioSourceTags)
        {
            if(audioSourceTag.AudioType == AudioTypeEnums.SFX)
            {
                SfxList.Add(audioSourceTag.GetComponent<AudioSource>());
                audioSourceTag.GetComponent<AudioSource>().volume = SFXsliderValue;
            }else
            {
                MusicList.Add(audioSourceTag.GetComponent<AudioSource>());
                 audioSourceTag.GetComponent<AudioSource>().volume = MusicsliderValue;

            }
        }
    }
    public void StartFadeOut()
    {
        // The flag stops a second fade from starting while one is running. The coroutine clears it
        // when the fade ends.
        if (!isFadingOut)
        {
            isFadingOut = true;
             if (musicSource != null)
            {
                StartCoroutine(FadeOut());
            }
        }
    }

    IEnumerator FadeOut()
    {
        float startVolume = musicSource.volume;
        float startTime = Time.time;

        while (Time.time < startTime + fadeOutDuration)
        {
            // t runs from 0 toward 1. For example, with a 2 s duration and a start volume of 0.8,
            // after 0.5 s t is 0.25 and the volume is 0.6.
            float t = (Time.time - startTime) / fadeOutDuration;
            musicSource.volume = Mathf.Lerp(startVolume, 0, t);
            yield return null;
        }

        // The last frame may stop just short of zero, so Stop ends playback. The volume is left
        // where the ramp ended.
        musicSource.Stop();
        isFadingOut = false;
    }

    public void PlaySFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }
}

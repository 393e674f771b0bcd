/*
 * Checks that AudioManager keeps one instance across scene loads: the manager built by Home keeps
 * playing its music, and the one built by Race is gone after a frame. The survivor then gives
 * tagged sources their slider volumes, plays one-shot effects on its SFX source and fades its
 * music out. Each scene is registered with a builder that makes its objects the way that scene
 * file holds them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The AudioManager as each scene file holds it: its music and SFX sources on its own object.
/// </summary>
public class AudioTests : EngineTest
{
    static readonly AudioClip music = new AudioClip("Theme"), horn = new AudioClip("Horn");

    static AudioManager Manager()
    {
        AudioManager manager = Build<AudioManager>("AudioManager", ("bgMusic", music), ("SFXsliderValue", 0.3f), ("MusicsliderValue", 0.6f));
        // Both sources are set after Build because they live on the manager's own object, which
        // Build creates.
        Engine.Set(manager, "musicSource", manager.gameObject.AddComponent<AudioSource>());
        Engine.Set(manager, "sfxSource", manager.gameObject.AddComponent<AudioSource>());
        manager.gameObject.SetActive(true);
        return manager;
    }

    /// <summary>
    /// An AudioSourceTag marks a source as SFX or Music so the manager can find it and set its
    /// volume.
    /// </summary>
    static AudioSource Tagged(AudioTypeEnums type)
    {
        AudioSourceTag tag = Build<AudioSourceTag>(type + "Source", ("AudioType", type));
        tag.gameObject.SetActive(true);
        return tag.gameObject.AddComponent<AudioSource>();
    }

    [Fact]
    public void OneManagerKeepsTheMusicSetsTaggedVolumesPlaysSfxAndFadesOut()
    {
        AudioManager first = null, second = null;
        AudioSource sfx = null, tune = null;
        Engine.RegisterScene("Home", () => first = Manager());
        Engine.RegisterScene("Race", () => { second = Manager(); sfx = Tagged(AudioTypeEnums.SFX); tune = Tagged(AudioTypeEnums.Music); });
        SceneManager.LoadScene("Home");
        Engine.Tick(1f / 60f);
        AudioSource musicSource = Engine.Get<AudioSource>(first, "musicSource");
        Assert.True(musicSource.isPlaying);
        Assert.Same(music, musicSource.clip);

        SceneManager.LoadScene("Race");
        Engine.Tick(1f / 60f);
        // After one frame the Race manager is gone, while the first stays the instance and its
        // music never stops across the load.
        Assert.True(second == null);
        Assert.True(first != null && AudioManager.instance == first && musicSource.isPlaying);

        // The finder gives SFX sources the SFX slider value 0.3 and music sources 0.6, and lists
        // each kind separately.
        first.AudioManagerFinder();
        Assert.Equal(0.3f, sfx.volume);
        Assert.Equal(0.6f, tune.volume);
        Assert.Equal(new[] { sfx }, first.SfxList);
        Assert.Equal(new[] { tune }, first.MusicList);

        first.PlaySFX(horn);
        Assert.Equal(new[] { horn }, Engine.Get<AudioSource>(first, "sfxSource").oneShots);

        // After 1 second the music is at 0.5 and still playing; after 2.05 seconds in all it is
        // near 0 and stopped.
        first.StartFadeOut();
        Engine.Run(1f);
        Assert.Equal(0.5f, musicSource.volume, 2);
        Assert.True(musicSource.isPlaying);
        Engine.Run(1.05f);
        Assert.InRange(musicSource.volume, 0f, 0.02f);
        Assert.False(musicSource.isPlaying);
    }
}

/*
 * Checks the settings that carry into a new run (language, music and effects volume, quality), the
 * music crossfades between scenes, and the pooled, throttled effect sounds. Tests start with
 * SettingsHost.Play and call SettingsHost.Again to see that a choice survives. Material builds a
 * MaterialProperties whose private hit and break clip arrays each hold one clip, named name-hit
 * and name-break, so the played-clip log can be compared by name.
 */
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>examples/Play on a fresh or the same data folder, with the outside services as a new run finds them.</summary>
static class SettingsHost
{
    public static Player Play() { return Host.Play(); }

    public static Player Again() { return Host.Again(); }
}

public class SettingsTests
{
    /// <summary>
    /// These are the clip names expected on the menu and after opening level 1.
    /// </summary>
    const string MenuTrack = "record20150801144132", World1Track = "record20150413224933";

    [Fact]
    public void ChosenLanguageTranslatesTheMenuAndShopAndIsKeptForANewRun()
    {
        Player p = SettingsHost.Play();
        Assert.Contains("Language \"English\"", p.Run("click Settings"));
        Assert.Contains("Language \"Français\"", p.Run("click NextLanguage"));
        Assert.Contains("WorldName \"La Carrière\"", p.Run("click Back"));
        Assert.Contains("Message \"Supprimez toutes les publicités", p.Run("click Shop"));

        p = SettingsHost.Again();
        Assert.Contains("WorldName \"La Carrière\"", p.Screen());
        Assert.Contains("Language \"Français\"", p.Run("click Settings"));
    }

    [Fact]
    public void LanguagesWrapAtBothEndsAndLevelPanelsUseTheCurrentOne()
    {
        Player p = SettingsHost.Play();
        p.Run("click Settings");
        // Stepping back from English wraps to Deutsch and stepping forward wraps back, so the list
        // is circular. The choice is stored under CULTURE_CODE as de.
        Assert.Contains("Language \"Deutsch\"", p.Run("click PreviousLanguage"));
        Assert.Contains("Language \"English\"", p.Run("click NextLanguage"));
        p.Run("click PreviousLanguage");
        Assert.Equal("de", PlayerPrefs.GetString("CULTURE_CODE"));
        p.Run("click Back");
        p.Run("click level 1");
        p.Run("wait 1");
        LevelUIManager.Instance.LevelFail();
        // The fail panel in the level then shows German text with a score of 0 out of 20.
        Assert.Contains("Score \"Punkte: 0 / 20\\nPunktzahl zu niedrig!\"", p.Run("wait 1"));
    }

    [Fact]
    public void MusicFollowsTheScenesAndTheSoundSettingsAreKeptForANewRun()
    {
        Player p = SettingsHost.Play();
        Assert.Contains("music: " + MenuTrack, p.Screen());
        p.Run("click Settings");
        p.Run("set Music 0.4");
        p.Run("set Effects 0");
        // With effects at 0, leaving the settings plays no sound.
        Assert.DoesNotContain("sounds:", p.Run("click Back"));
        p.Run("click level 1");
        Assert.Contains("music: " + World1Track, p.Run("wait 3"));
        p.Run("key escape");
        // Escape stops the music, and Stay brings the level track back.
        Assert.DoesNotContain("music:", p.Screen());
        Assert.Contains("music: " + World1Track, p.Run("click Stay"));

        p = SettingsHost.Again();
        Assert.Contains("sliders: Music 0.4, Effects 0,", p.Run("click Settings"));
    }

    [Fact]
    public void MusicFadesToANewTrackKeepsTheSameOneAndFadesToSilenceAndBack()
    {
        SettingsHost.Play();
        AudioSource music = GameObject.Find("BackgroundAudio").GetComponent<AudioSource>();
        EngineHost.LoadScene("Level_W02_S01");
        EngineHost.Run(1f);
        Assert.Equal(MenuTrack, music.clip.name);
        // One second after the scene load the old track is still fading out, at a volume between
        // 0.3 and 0.45. By 2.5 s the new track has replaced it.
        Assert.InRange(music.volume, 0.3f, 0.45f);
        EngineHost.Run(1.5f);
        Assert.Equal("198489__audio-contributor__african-tribal-drums-beat-3", music.clip.name);
        EngineHost.Run(2f);
        float time = music.time;
        EngineHost.LoadScene("Level_W02_S02");
        EngineHost.Run(1f);
        Assert.InRange(music.volume, 0.74f, 0.8f);
        // A level with the same track keeps it playing without a restart. Its playback time moves
        // on about a second and its volume returns to between 0.74 and 0.8.
        Assert.InRange(music.time, time + 0.9f, time + 1.1f);

        MusicManager.Instance.Silent(1f);
        EngineHost.Run(1.1f);
        // Silent and UnSilent fade to zero and back over the given second, and the source keeps
        // playing throughout.
        Assert.Equal(0f, music.volume);
        MusicManager.Instance.UnSilent(1f);
        EngineHost.Run(1.1f);
        Assert.InRange(music.volume, 0.74f, 0.8f);
        Assert.True(music.isPlaying);

        GameObject source = EngineHost.Place(() => new GameObject("Source", typeof(BackGroundSource)));
        EngineHost.SetField(source.GetComponent<BackGroundSource>(), "music", AudioClip.Create("theme", 60f));
        EngineHost.SetField(source.GetComponent<BackGroundSource>(), "fadeSpeed", 0.25f);
        EngineHost.Run(0.4f);
        // A BackGroundSource with fade speed 0.25 switches the music to its clip within 0.4 s.
        Assert.Equal("theme", music.clip.name);

        MusicManager.Volume = 2f;
        SoundFXManager.Volume = -1f;
        // Volumes are clamped to the range 0 to 1.
        Assert.Equal(1f, MusicManager.Volume);
        Assert.Equal(0f, SoundFXManager.Volume);
    }

    [Fact]
    public void EffectsComeFromAPoolAreThrottledPerMaterialAndFollowVolumeAndPause()
    {
        SettingsHost.Play();
        SoundFXManager fx = SoundFXManager.Instance;
        MaterialProperties wood = Material("wood"), metal = Material("metal");
        AudioSource.played.Clear();
        fx.TriggerCollision(wood);
        fx.TriggerDestruction(wood);
        fx.TriggerCollision(metal);
        EngineHost.Run(0.16f);
        fx.TriggerCollision(wood);
        EngineHost.Run(0.1f);
        fx.TriggerDestruction(wood);
        // Of the first burst, wood's break is dropped while metal still plays. A wood hit 0.16 s
        // later is dropped too, and the wood break at 0.26 s plays, so throttling is per material.
        // Only two pooled sources exist afterwards.
        Assert.Equal(new[] { "wood-hit", "metal-hit", "wood-break" }, AudioSource.played);
        Assert.Equal(2, fx.GetComponentsInChildren<SoundFXManager.SoundFX>(true).Length);

        GameObject toggle = EngineHost.Place(() => new GameObject("Toggle", typeof(Toggle), typeof(PlaySoundOnClick)));
        toggle.GetComponent<PlaySoundOnClick>().sound = AudioClip.Create("tick", 0.1f);
        EngineHost.Frame(0.02f);
        toggle.GetComponent<Toggle>().isOn = true;
        toggle.GetComponent<Toggle>().isOn = false;
        // Each toggle change plays the tick, logged after the three effect sounds.
        Assert.Equal(new[] { "tick", "tick" }, AudioSource.played.GetRange(3, 2));

        AudioSource fire = EngineHost.GetField<AudioSource[]>(fx, "FireSounds")[0];
        fire.Play();
        SoundFXManager.Volume = 0.3f;
        FireUtil.OnFireCount = 1;
        EngineHost.Run(0.04f);
        // With one object on fire the fire loop takes the effects volume, and it pauses and
        // resumes with PauseManager.
        Assert.Equal(0.3f, fire.volume);
        PauseManager.Pause();
        Assert.False(fire.isPlaying);
        PauseManager.Resume();
        Assert.True(fire.isPlaying);
        FireUtil.OnFireCount = 0;

        SoundFXManager.Volume = 0f;
        AudioSource.played.Clear();
        fx.TriggerCollision(Material("glass"));
        SoundFXManager.PlayOneShot(AudioClip.Create("tick", 0.1f));
        // At effects volume 0, neither a material collision nor PlayOneShot plays anything.
        Assert.Empty(AudioSource.played);
    }

    [Fact]
    public void QualitySliderSetsTheLevelAndShowsItInANewRun()
    {
        Player p = SettingsHost.Play();
        Assert.Contains("Quality 3", p.Run("click Settings"));
        p.Run("set Quality 1");
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        p = SettingsHost.Again();
        Assert.Contains("Quality 1", p.Run("click Settings"));
    }

    static MaterialProperties Material(string name)
    {
        MaterialProperties material = ScriptableObject.CreateInstance<MaterialProperties>();
        EngineHost.SetField(material, "collisionClip", new[] { AudioClip.Create(name + "-hit", 0.1f) });
        EngineHost.SetField(material, "destructionClip", new[] { AudioClip.Create(name + "-break", 0.1f) });
        return material;
    }
}

/*
 * Drives the menu, level-select and in-level screens through the Player and EngineHost test
 * doubles and checks what they report. Each test starts from Host.Start, Host.Play or a level
 * opened from the menu. Progress is seeded by editing LevelDatas directly before Player.Start
 * builds the menu. The expected layout is then read either from the text lines returned by Screen
 * and Run ("levels", "buttons", "panels", "sounds", "inventory") or from live objects such as
 * Time.timeScale, the camera and the active scene. The language test changes
 * CultureInfo.CurrentUICulture, which is process-wide, and puts it back in its finally block.
 */
using System.Globalization;
using Play;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuFlowTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Seeds progress for one level: it adds the given number of stars, calls PrepareForSave, and
    /// only then sets IsFinish. The default of zero stars marks the level finished with no stars.
    /// </summary>
    static void Finish(string level, int stars = 0)
    {
        LevelDatas data = PlayerDatas.Instance.GetLevelsDataByLevelName(level);
        for (int i = 0; i < stars; i++) data.AddStar();
        data.PrepareForSave();
        data.IsFinish = true;
    }

    static Player Play() { return Host.Play(); }

    /// <summary>
    /// Returns the clip name of the first AudioSource that is both looping and playing, or null
    /// when none is. One-shot sounds are skipped because of the loop test.
    /// </summary>
    static string MenuMusic()
    {
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            if (source.loop && source.isPlaying) return source.clip.name;
        return null;
    }

    [Fact]
    public void StartLoadsTheMenuBehindTheLoadingPanelWithMusicAndLanguage()
    {
        Host.Start();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Init);
        // At 0.04 s the Init scene is still loading, so the loading panel must be visible and its
        // operation should report 0.5 progress.
        EngineHost.Run(0.04f);
        Assert.True(LoadingPanel.Instance.gameObject.activeInHierarchy);
        Assert.Equal(0.5f, LoadingPanel.loadingOperation.progress);
        EngineHost.Run(0.5f);
        Assert.Equal("Menu", Scene);
        // Once the menu scene is active, the static loadingOperation is expected to be cleared
        // back to null.
        Assert.Null(LoadingPanel.loadingOperation);
        Assert.Equal(MusicConstantes.Instance.menu.name, MenuMusic());
        // The culture the LanguageManager loaded must also be written back under CULTURE_CODE.
        Assert.Equal(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode, PlayerPrefs.GetString("CULTURE_CODE"));
    }

    [Fact]
    public void TheMenuPicksTheSavedElseTheDeviceElseEnglishLanguage()
    {
        // The device culture is saved here so that the finally block can restore it for the tests
        // that run afterwards.
        CultureInfo device = CultureInfo.CurrentUICulture;
        try
        {
            // Each case is {saved code, device culture, expected code}. A saved "fr" wins over a
            // device "de". An unknown saved "xx" falls back to the device's "de". With no saved
            // code and a device "ja", "en" is expected.
            foreach (string[] c in new[] { new[] { "fr", "de", "fr" }, new[] { "xx", "de", "de" }, new[] { null, "ja", "en" } })
            {
                Host.Start();
                // A null first entry leaves CULTURE_CODE unset, so that case covers a first
                // launch.
                if (c[0] != null) PlayerPrefs.SetString("CULTURE_CODE", c[0]);
                CultureInfo.CurrentUICulture = new CultureInfo(c[1]);
                Player.Start(Application.persistentDataPath);
                Assert.Equal(c[2], LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Equal(c[2], PlayerPrefs.GetString("CULTURE_CODE"));
            }
        }
        finally { CultureInfo.CurrentUICulture = device; }
    }

    [Fact]
    public void LevelSelectLocksOpensAndSlidesBetweenWorlds()
    {
        Host.Start();
        Finish("Level_W01_S01", 2);
        Finish("Level_W01_S02");
        Finish("Level_W01_S03");
        Player player = Player.Start(Application.persistentDataPath);
        // With levels 1 to 3 finished, levels 1 to 5 are expected to be open and level 6 locked.
        // Only the first level has its 2 stars.
        Assert.Contains("levels (n:stars, #: locked): 1:2* 2:0* 3:0* 4:0* 5:0* 6:# ", player.Screen());
        Assert.Contains("sounds: UI_ButtonClickLock", player.Run("click level 6"));
        Transform world1 = Object.FindObjectOfType<WorldsWiewContentManager>().transform.GetChild(0);
        LoadLevelOnClick[] buttons = world1.GetComponentsInChildren<LoadLevelOnClick>();
        // buttons[5] is the sixth button, which is level 6. It must show the lock animation state
        // and hide its number text, while button 5 shows "5".
        Assert.Equal("LoadLevelLock", buttons[5].GetComponent<Animator>().currentState);
        Assert.True(buttons[4].text.enabled && buttons[4].text.text == "5" && !buttons[5].text.enabled);
        Assert.Equal("Menu", Scene);

        // Going to world 2 swaps Next for Previous. World 2 starts fully locked because nothing in
        // it is finished.
        string next = player.Run("click Next");
        Assert.Contains("buttons: Previous, Settings", next);
        Assert.Contains("levels (n:stars, #: locked): 1:# 2:#", next);
        player.Run("wait 1");
        // After the one-second slide, the worlds container should sit one screen width to the
        // left, within 1 pixel.
        Assert.InRange(((RectTransform)world1.parent).anchoredPosition.x, -Screen.width - 1f, -Screen.width + 1f);
        Assert.Contains("buttons: Next, Settings", player.Run("click Previous"));

        string open = player.Run("click level 5");
        // The trailing newline tells the plain click sound apart from UI_ButtonClickLock.
        Assert.Contains("sounds: UI_ButtonClick\n", open);
        Assert.Contains("panels: LoadingPanel", open);
        Assert.Contains("--- Level_W01_S05", player.Run("wait 1"));
    }

    [Fact]
    public void TheWorldsUnlockAcrossTheirBorderAndOnlyWorldOneStageThreeGivesAToken()
    {
        Host.Start();
        Finish("Level_W01_S24");
        Finish("Level_W02_S03");
        Player player = Player.Start(Application.persistentDataPath);
        // Only Level_W01_S24 and Level_W02_S03 are finished. World 1 still shows stages 2 and 3
        // locked.
        Assert.Contains("1:0* 2:# 3:#", player.Screen());
        // In world 2, stage 1 and stage 4 are expected to be open, while stages 2, 3 and 5 stay
        // locked.
        Assert.Contains("1:0* 2:# 3:# 4:0* 5:# ", player.Run("click Next"));
    }

    [Fact]
    public void ASuccessLeadsToTheNextLevelAndThePausePanelRetriesOrLeaves()
    {
        Player player = Play();
        player.Run("click level 1");
        player.Run("wait 1");
        // A star is added before LEVEL_SUCCESS is triggered, so the success panel appears for a
        // level that has earned a star.
        PlayerDatas.Instance.getCurrentLevel().AddStar();
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);
        Assert.Contains("panels: SuccessPanel", player.Run("wait 0.1"));
        player.Run("click Next");
        Assert.Contains("--- Level_W01_S02", player.Run("wait 1"));
        // Places a clamp bomb on Block1 and returns the output of the release, which lists where
        // the bomb was placed.
        string Clamp() { player.Run("press clampbomb"); player.Run("drag Block1"); return player.Run("release"); }
        Assert.Contains("ClampBomb (784,216)", Clamp());
        player.Run("click Pause");
        player.Run("click Retry");
        string retried = player.Run("wait 1");
        Assert.Contains("--- Level_W01_S02", retried);
        // Retrying reloads the level, so the clamp bomb placed before the retry must be gone.
        Assert.DoesNotContain("ClampBomb (", retried);
        Assert.Contains("ClampBomb (784,216)", Clamp());
        player.Run("click Pause");
        player.Run("click Menu");
        Assert.Contains("--- Menu", player.Run("wait 1"));
        // Leaving through the pause menu must restore Time.timeScale to 1, which Pause had set to
        // 0.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NextSceneGoesToTheMenuUnlessFinishedInTheSameWorldAndLoadsFallBackToTheMenu()
    {
        Host.Play();
        Finish("Level_W01_S24");
        // Loads a level, runs one frame before LevelUIManager.Instance is used, calls the given
        // loader, then returns the active scene name after 0.2 s.
        string After(string level, System.Action<LevelUIManager> load)
        {
            EngineHost.LoadScene(level);
            EngineHost.Frame(Player.Step);
            load(LevelUIManager.Instance);
            EngineHost.Run(0.2f);
            return Scene;
        }
        // With Level_W01_S24 already finished, NextScene from S23 and from S24 both lead to the
        // menu.
        Assert.Equal("Menu", After("Level_W01_S23", ui => ui.NextScene()));
        Assert.Equal("Menu", After("Level_W01_S24", ui => ui.NextScene()));
        // An empty scene name falls back to the menu, while build index 3 is expected to open
        // Level_W01_S02.
        Assert.Equal("Menu", After("Level_W01_S01", ui => ui.LoadScene("")));
        Assert.Equal("Level_W01_S02", After("Level_W01_S01", ui => ui.LoadScene(3)));
    }

    [Fact]
    public void PauseFreezesAndHidesAndTheLeavePanelPausesUntilItClosesOrQuits()
    {
        Player player = Play();
        player.Run("click level 1");
        player.Run("wait 1");
        Transform camera = Camera.main.transform;
        // A 240-pixel horizontal drag from (640,400) to (400,400), used to check whether the
        // camera pans.
        void Pan() { player.Run("press 640 400"); player.Run("drag 400 400"); player.Run("release"); }
        string paused = player.Run("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("panels: PausePanel", paused);
        Assert.DoesNotContain("inventory:", paused);
        Pan();
        // While paused, the drag must leave the camera at x 0. The same drag after Resume must
        // move it.
        Assert.Equal(0f, camera.position.x);
        string resumed = player.Run("click Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("inventory:", resumed);
        Pan();
        Assert.NotEqual(0f, camera.position.x);

        // Escape opens the leave panel, which hides the music and inventory lines and sets
        // timeScale to 0 just as Pause does.
        string leave = player.Run("key escape");
        Assert.Contains("panels: LeavePanel", leave);
        Assert.DoesNotContain("music:", leave);
        Assert.DoesNotContain("inventory:", leave);
        Assert.Equal(0f, Time.timeScale);
        string stay = player.Run("click Stay");
        Assert.Contains("music:", stay);
        Assert.Contains("inventory:", stay);
        Assert.Equal(1f, Time.timeScale);
        player.Run("key escape");
        player.Run("click Quit");
        // Quit must both ask the engine to quit and end the player's run.
        Assert.True(EngineHost.QuitRequested && player.Finished);
    }
}

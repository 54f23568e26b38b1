/*
 * Checks the saved progress and reset rules. Settings resets, a truncated save file, how a save is
 * rebuilt against GameConstantes.Levels, when a success is written, and the unlock conditions on a
 * LevelsManager's SceneInfos are each covered. Host.Again and Host.Restart begin a new run that
 * reads back what the previous one saved, so every assertion after them checks persisted state
 * rather than memory.
 */
using System.Collections.Generic;
using System.IO;
using Play;
using UnityEngine;
using Xunit;

public class ProgressRulesTests
{
    static string SaveFile => Path.Combine(Application.persistentDataPath, PlayerDatas.FileName);

    static LevelDatas Level(string name) => PlayerDatas.Instance.GetLevelsDataByLevelName(name);

    static Player NewRun() { return Host.Again(); }

    [Fact]
    public void ResetTutosAndResetGameClearTheirKeysAndProgressForTheNextRunToo()
    {
        Host.Start();
        PlayerDatas.Instance.UnLockAll();
        PlayerPrefs.SetString("TUTO_Level_W02_S24", "");
        Player player = NewRun();
        Assert.Contains("1:0* 2:0* 3:0*", player.Screen());
        player.Run("click Settings");
        player.Run("set Music 0.5");
        // ResetTutos must remove TUTO_ keys but keep the music volume that was just set.
        player.Run("click ResetTutos");
        Assert.False(PlayerPrefs.HasKey("TUTO_Level_W02_S24"));
        Assert.True(PlayerPrefs.HasKey("VOLUME_MUSIC_FACTOR_KEY"));
        player.Run("click ResetGame");
        // ResetGame also clears settings keys and relocks progress. The new run after it must see
        // the same reset state.
        Assert.Contains("1:0* 2:# ", player.Run("wait 1"));
        Assert.False(PlayerPrefs.HasKey("VOLUME_MUSIC_FACTOR_KEY"));
        Assert.Contains("1:0* 2:# ", NewRun().Screen());
    }

    [Fact]
    public void ACorruptSaveIsDeletedAndPlayStartsFresh()
    {
        Host.Start();
        PlayerDatas.Instance.UnLockAll();
        byte[] save = File.ReadAllBytes(SaveFile);
        // Keeps only the first half of the bytes. The next run must report an Exception, start
        // from fresh progress and delete the broken file.
        File.WriteAllBytes(SaveFile, save[..(save.Length / 2)]);
        string menu = NewRun().Screen();
        Assert.Contains("problems: Exception", menu);
        Assert.Contains("1:0* 2:# ", menu);
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void ANewStartKeepsOnlyTheBuildsLevelsInOrderAndSumsTheirStars()
    {
        Host.Start();
        List<LevelDatas> saved = PlayerDatas.Instance.GetAllLevels();
        // Drops the second saved level and adds stars to three levels before everything is
        // unlocked and saved.
        saved.RemoveAt(1);
        Level("Level_W03_S01").AddStar();
        Level("Level_W01_S01").AddStar();
        Level("Level_W01_S01").AddStar();
        Level("Level_W02_S24").AddStar();
        EngineHost.Place(() => new GameObject("Dev", typeof(DevBuildUtil))).GetComponent<DevBuildUtil>().UnlockAllLevels();

        Host.Restart();
        List<LevelDatas> loaded = PlayerDatas.Instance.GetAllLevels();
        // The rebuilt list must match GameConstantes.Levels name for name and in order. The
        // removed second level comes back unfinished.
        Assert.Equal(GameConstantes.Levels, loaded.ConvertAll(l => l.LevelName));
        Assert.True(loaded[0].IsFinish && loaded[47].IsFinish);
        Assert.False(loaded[1].IsFinish);
        // Two stars on Level_W01_S01 and one on Level_W02_S24 add up to the expected 3. The star
        // on Level_W03_S01 is expected not to count.
        Assert.Equal(3, PlayerDatas.Instance.TotalStar);
    }

    [Fact]
    public void ASuccessIsSavedOnlyWhenBetterAndKeepsTheBestOfEach()
    {
        Host.Start();
        EngineHost.RegisterScene("Level_W01_S01", () => { });
        EngineHost.LoadScene("Level_W01_S01");
        LevelDatas level = PlayerDatas.Instance.getCurrentLevel();
        // A success with no score and no stars must neither finish the level nor create a save
        // file.
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);
        Assert.False(level.IsFinish);
        Assert.False(File.Exists(SaveFile));
        level.AddScore(50);
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);
        EngineHost.LoadScene("Level_W01_S01");
        // The replay scores 20 with a star. Only its star improves on the first result, so after
        // the restart the maximum score stays 50 and the maximum star count is 1.
        level.AddScore(20);
        level.AddStar();
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);

        Host.Restart();
        Assert.Equal(50, Level("Level_W01_S01").MaxScore);
        Assert.Equal(1, Level("Level_W01_S01").MaxStar);
    }

    [Fact]
    public void IsUnlockAsksForAStarTotalElseAFinishedLevelElseNothing()
    {
        // Builds a SceneInfos with the scene name, the level that must be finished (empty for
        // none) and the star total it needs.
        LevelsManager.SceneInfos Info(string name, string finish, int stars)
        {
            LevelsManager.SceneInfos info = new LevelsManager.SceneInfos();
            EngineHost.SetField(info, "sceneName", name);
            EngineHost.SetField(info, "sceneFinish", finish);
            EngineHost.SetField(info, "playerTotalStar", stars);
            return info;
        }
        void PlaceLevelsManager() => EngineHost.Place(() =>
        {
            GameObject go = new GameObject("LevelsManager", typeof(LevelsManager));
            EngineHost.SetField(go.GetComponent<LevelsManager>(), "scenesInfos", new List<LevelsManager.SceneInfos>
                { Info("Level_W01_S02", "", 3), Info("Level_W01_S03", "Level_W01_S02", 0), Info("Level_W01_S04", "", 0) });
            return go;
        });
        Host.Start();
        PlaceLevelsManager();
        // Level_W01_S02 needs 3 total stars and Level_W01_S03 needs S02 finished, so both start
        // locked. Level_W01_S04 has neither condition and is open.
        Assert.False(Level("Level_W01_S02").IsUnlock());
        Assert.False(Level("Level_W01_S03").IsUnlock());
        Assert.True(Level("Level_W01_S04").IsUnlock());

        // Three stars on Level_W01_S01 meet S02's star total. UnLockAll is expected to meet S03's
        // finished-level condition after the restart.
        for (int i = 0; i < 3; i++) Level("Level_W01_S01").AddStar();
        PlayerDatas.Instance.UnLockAll();
        Host.Restart();
        PlaceLevelsManager();
        Assert.True(Level("Level_W01_S02").IsUnlock());
        Assert.True(Level("Level_W01_S03").IsUnlock());
    }
}

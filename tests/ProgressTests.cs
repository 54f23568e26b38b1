/*
 * Plays one level to success through the event manager. Then it restarts the host and reads back
 * the level, its best score, the star total and the full level list from saved progress.
 */
using UnityEngine;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void AFinishedLevelIsSavedAndReadBackByANewRun()
    {
        Host.Start();
        EngineHost.RegisterScene("Level_W01_S01", () => { });
        EngineHost.LoadScene("Level_W01_S01");
        LevelDatas level = PlayerDatas.Instance.getCurrentLevel();
        level.AddScore(150);
        level.AddStar();
        level.AddStar();
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);
        Assert.Equal(2, PlayerDatas.Instance.TotalStar);

        // After Restart a new run begins, so each assertion below has to be met from stored data.
        Host.Restart();
        LevelDatas loaded = PlayerDatas.Instance.GetLevelsDataByLevelName("Level_W01_S01");
        Assert.True(loaded.IsFinish);
        Assert.Equal(150, loaded.MaxScore);
        Assert.Equal(2, PlayerDatas.Instance.TotalStar);
        Assert.Equal(GameConstantes.Levels.Length, PlayerDatas.Instance.GetAllLevels().Count);
    }
}

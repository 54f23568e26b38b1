/*
 * Drives a mission level to its end and checks the result panels: how long they take to open, how
 * they freeze bodies, camera and music, the timed score count-up and star reveals, and the
 * analytics events they log. Panel reads a private GameObject field of the level UI manager by
 * name. Music takes the first looping audio source, and Frozen reads the camera controller's
 * private freeze flag. Events flattens each logged event into name:param=value text, so whole
 * sequences compare as string arrays.
 */
using System.Linq;
using Firebase.Analytics;
using Play;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ResultPanelTests
{
    static GameObject Panel(string name) { return EngineHost.GetField<GameObject>(LevelUIManager.Instance, name); }

    static AudioSource Music { get { return Object.FindObjectsOfType<AudioSource>().First(source => source.loop); } }

    static bool Frozen { get { return EngineHost.GetField<bool>(CameraController.Instance, "freeze"); } }

    /// <summary>Sets a body moving as the panel opens, then lets the panel start: is every body asleep?</summary>
    static bool AllAsleepAfterStart(Player player)
    {
        // The crate gets an upward velocity just as the panel opens, so an all-asleep result shows
        // that the panel's start put moving bodies to sleep.
        EngineHost.Place(() => new GameObject("Crate", typeof(Rigidbody2D))).GetComponent<Rigidbody2D>().velocity = Vector2.up;
        player.Run("wait 0.1");
        return Object.FindObjectsOfType<Rigidbody2D>().All(body => body.IsSleeping());
    }

    static string[] Events()
    {
        return FirebaseAnalytics.Logged.Select(e => e.Name + ":" + string.Join(",", e.Parameters.Select(p => p.Name + "=" + p.Value))).ToArray();
    }

    [Fact]
    public void SuccessPanelCountsTheScoreUpOverFourSecondsAndRevealsTheStarsOneByOne()
    {
        Player player = MissionLevel.Open();
        MissionLevel.Break(MissionLevel.All);
        GameObject panel = Panel("levelSuccessPanel");
        MissionLevel.Until(() => MissionsManager.Instance.forceSuccess);
        // The panel opens about a second after the mission manager forces success, and the
        // measured wait must lie between 0.9 and 1.1 seconds.
        Assert.InRange(MissionLevel.Until(() => panel.activeSelf), 0.9f, 1.1f);
        Assert.True(AllAsleepAfterStart(player) && Frozen && Music.volume == 0f);
        string start = player.Run("wait 0.7");
        Assert.Contains("Stars [no star]", start);
        Assert.Contains("Score \"Score: 12\"", start);
        // The stars appear 0.4 s, then 0.75 s and 0.75 s apart after the first 0.7 s, and the
        // score may not reach 60 before all three are shown. The final 60 follows after 1.5 s
        // more, so the waits add up to 4.1 s.
        string[] stars = { player.Run("wait 0.4"), player.Run("wait 0.75"), player.Run("wait 0.75") };
        for (int i = 0; i < 3; i++)
        {
            Assert.Contains("Stars [" + (i + 1) + (i == 0 ? " star]" : " stars]"), stars[i]);
            Assert.Contains("star-" + (i + 1), stars[i]);
            Assert.DoesNotContain("Score: 60", stars[i]);
        }
        Assert.Contains("Score \"Score: 60\"", player.Run("wait 1.5"));

        // Hiding the panel must release the camera freeze.
        panel.SetActive(false);
        Assert.False(Frozen);
    }

    [Fact]
    public void FailPanelCountsUpOverTheGameOverClipWithTheTooLowLine()
    {
        FirebaseAnalytics.Logged.Clear();
        Player player = MissionLevel.Open();
        MissionLevel.Missions(70);
        MissionLevel.Break(MissionLevel.All);
        MissionLevel.Until(() => Panel("levelFailPanel").activeSelf);
        Assert.False(Panel("levelSuccessPanel").activeSelf);
        Assert.True(AllAsleepAfterStart(player) && Frozen && Music.volume == 0f);
        string half = player.Run("wait 1.4");
        Assert.Contains("Score \"Score: 30 / 70\\nScore too low!\"", half);
        Assert.DoesNotContain("Too high!", half);
        Assert.Contains("Score \"Score: 60 / 70\\nScore too low!\"", player.Run("wait 1.6"));
        Assert.True(Music.volume > 0f);
        Assert.Equal(new[] { "level_played:app_version=1.0,level=Level_W01_S01,success=False,retry=False,score=60" }, Events());
    }

    [Fact]
    public void AFinishedLevelAndAResetButtonRetryEachLogOneLevelPlayedEvent()
    {
        FirebaseAnalytics.Logged.Clear();
        Player player = MissionLevel.Open();
        MissionLevel.Break(MissionLevel.All);
        MissionLevel.Until(() => Panel("levelSuccessPanel").activeSelf);
        player.Run("click Retry");
        player.Run("wait 1");
        MissionLevel.Break("Block1");
        player.Run("click Pause");
        player.Run("click Retry");
        Assert.Equal(new[]
        {
            "level_played:app_version=1.0,level=Level_W01_S01,success=True,retry=False,score=60",
            "level_played:app_version=1.0,level=Level_W01_S01,success=False,retry=True,score=10"
        }, Events());
    }
}

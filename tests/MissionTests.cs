/*
 * Checks scoring, stars, level end, the height goal and destroy-count missions in level 1 of the
 * example. MissionLevel sets up each case: it opens the level, trims the starting items, swaps in
 * a MissionsManager with chosen goals, and breaks named blocks directly instead of through blasts.
 * Its Until helper steps frames until a condition holds. Assertions read the score bar sliders and
 * the mission graphics through EngineHost.GetField, plus LevelDatas for the score and stars. The
 * asserted numbers show that breaking two blocks adds 20 to the score and all six add 60.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The example's level 1, and the editor's part for a level set up otherwise.</summary>
static class MissionLevel
{
    /// <summary>Level 1 opened from the menu.</summary>
    public static Player Open() { return Host.Level(); }

    /// <summary>Level 1 loaded with only this one of its starting items in stock.</summary>
    public static Player OpenWithOnly(string item)
    {
        Player player = Host.Play();
        EngineHost.LoadScene("Level_W01_S01");
        ItemStarter starter = Object.FindObjectOfType<ItemStarter>();
        // The itemsStart array is filtered right after the scene loads and before any frame runs.
        // A name that matches no item leaves the array empty.
        EngineHost.SetField(starter, "itemsStart", EngineHost.GetField<ItemStarter.ItemStart[]>(starter, "itemsStart").Where(start => start.Item.name == item).ToArray());
        player.Run("wait 0.5");
        return player;
    }

    /// <summary>Puts a MissionsManager with these goals in place of the level's one.</summary>
    public static MissionsManager Missions(int bronze, float maxHeight = 0f)
    {
        // Destroy is deferred until the end of the frame, so one frame is run before the new
        // manager is placed.
        Object.Destroy(MissionsManager.Instance.gameObject);
        EngineHost.Frame(Player.Step);
        return EngineHost.Place(() =>
        {
            MissionsManager missions = new GameObject("MissionsManager", typeof(MissionsManager)).GetComponent<MissionsManager>();
            // Name and value pairs that are written two at a time below. Silver and gold stay
            // fixed at 80 and 90. A maxHeight of 0 turns the height goal off.
            object[] fields = { "scoreBronzeStar", bronze, "scoreSilverStar", 80, "scoreGoldStar", 90, "maxHeightMission", maxHeight != 0f, "maxHeight", maxHeight };
            for (int i = 0; i < fields.Length; i += 2) EngineHost.SetField(missions, (string)fields[i], fields[i + 1]);
            return missions.gameObject;
        }).GetComponent<MissionsManager>();
    }

    /// <summary>Breaks the named blocks as a blow would.</summary>
    public static void Break(params string[] names)
    {
        // Every Destructible whose name is listed is broken, including duplicates that share a
        // name. Names that match nothing are ignored.
        foreach (Destructible block in Object.FindObjectsOfType<Destructible>()) if (names.Contains(block.name)) block.Broke();
    }

    public static readonly string[] All = { "Block1", "Block2", "Block3", "Brick1", "Brick2", "Brick3" };

    /// <summary>Runs frames until the condition holds (at most 30 s); returns the seconds it took.</summary>
    public static float Until(Func<bool> condition)
    {
        float t = 0f;
        // Steps in Player.Step increments for up to 30 seconds of game time. The assertion after
        // the loop fails the test if the condition never held.
        for (; !condition() && t < 30f; t += Player.Step) EngineHost.Frame(Player.Step);
        Assert.True(condition());
        return t;
    }

    public static LevelDatas Current { get { return PlayerDatas.Instance.getCurrentLevel(); } }
}

public class MissionTests
{
    static Slider Bar(string name) { return EngineHost.GetField<Slider>(ScoreUI.Instance, name); }

    /// <summary>
    /// The name of the sprite on the slider's handle image, or null while it has no sprite.
    /// </summary>
    static string Medal(string name) { return Bar(name).handleRect.GetComponent<Image>().sprite?.name; }

    [Fact]
    public void ScoreBarEasesTowardsTheScoreAndMarksEachMedalItPasses()
    {
        Player player = MissionLevel.Open();
        // The medal markers sit at 1/3, 2/3 and 1 of the bar.
        Assert.Equal(new[] { 1f / 3f, 2f / 3f, 1f }, new[] { Bar("bronzeSlider").value, Bar("silverSlider").value, Bar("goldSlider").value });
        MissionLevel.Break("Block1", "Block2");
        Assert.Equal(20, MissionLevel.Current.Score);
        player.Run("wait 0.5");
        // Half a second after the score jumps to 20, the bar is still only partway towards its
        // target, and no medal is marked yet.
        Assert.InRange(Bar("scoreSlider").value, 0.05f, 0.3f);
        Assert.Null(Medal("bronzeSlider"));
        Assert.Contains("Score \"20\"", player.Run("wait 3"));
        // After 3 s the bar settles at 20/60 = 1/3. That reaches the bronze marker, and its handle
        // switches to the GoldStar sprite.
        Assert.Equal(1f / 3f, Bar("scoreSlider").value, 3);
        Assert.Equal(new[] { "GoldStar", null, null }, new[] { Medal("bronzeSlider"), Medal("silverSlider"), Medal("goldSlider") });

        MissionLevel.Break(MissionLevel.All);
        Assert.Contains("Score \"60\"", player.Run("wait 3"));
        Assert.Equal(1f, Bar("scoreSlider").value);
        Assert.Equal(new[] { "GoldStar", "GoldStar", "GoldStar" }, new[] { Medal("bronzeSlider"), Medal("silverSlider"), Medal("goldSlider") });
    }

    [Fact]
    public void EachScoreGoalReachedAddsAStarAndOnlyBronzeIsMandatory()
    {
        Player player = MissionLevel.Open();
        Assert.False(MissionsManager.Instance.IsLevelOnSuccess);
        int[] stars = new int[3];
        bool[] success = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            // Breaks the blocks in pairs, which raises the score to 20, 40 and then 60. The stars
            // are expected to go 1, 2, 3, and success to hold from the first pair on.
            MissionLevel.Break(MissionLevel.All[2 * i], MissionLevel.All[2 * i + 1]);
            player.Run("wait 0.1");
            stars[i] = MissionLevel.Current.Stars;
            success[i] = MissionsManager.Instance.IsLevelOnSuccess;
        }
        Assert.Equal(new[] { 1, 2, 3 }, stars);
        Assert.Equal(new[] { true, true, true }, success);
    }

    [Fact]
    public void LevelIsNotOverWhileItemsAreInStockOrTheScoreBarStillEases()
    {
        Player player = MissionLevel.Open();
        // Skip(1) leaves Block1 standing. Eight seconds later the level is still not over.
        MissionLevel.Break(MissionLevel.All.Skip(1).ToArray());
        player.Run("wait 8");
        Assert.False(MissionsManager.Instance.IsLevelOver);
        MissionLevel.Break("Block1");
        // Even after the last block breaks, the level takes more than a second to end. By then the
        // bar is full.
        Assert.True(MissionLevel.Until(() => MissionsManager.Instance.IsLevelOver) > 1f);
        Assert.Equal(1f, Bar("scoreSlider").value);
    }

    [Fact]
    public void LevelIsNotOverWhileAnItemFromTheInventoryStillMoves()
    {
        Player player = MissionLevel.OpenWithOnly("DropBomb");
        player.Run("wait 5");
        // DragTests.Place drops a drop bomb at (600,300). Half a second later it should still be
        // moving faster than a squared speed of 0.1.
        DragTests.Place(player, "dropbomb", "600 300");
        player.Run("wait 0.5");
        Rigidbody2D bomb = Object.FindObjectOfType<DropBombBehaviour>().GetComponent<Rigidbody2D>();
        Assert.True(bomb.velocity.sqrMagnitude > 0.1f);
        Assert.False(MissionsManager.Instance.IsLevelOver);
        MissionLevel.Until(() => MissionsManager.Instance.IsLevelOver);
        // The level may only end once the bomb has slowed to that threshold.
        Assert.True(bomb.velocity.sqrMagnitude <= 0.1f);
    }

    [Fact]
    public void MaxHeightMissionFailsWhileABlockStandsAboveItsLine()
    {
        MissionLevel.Open();
        // Bronze is set to 20 and a height line at -0.5. Breaking two blocks meets the score, but
        // the success check must still fail while the height goal is missed.
        MissionsManager missions = MissionLevel.Missions(20, maxHeight: -0.5f);
        MissionLevel.Break("Block1", "Block2");
        EngineHost.Run(0.5f);
        Assert.Equal(20, MissionLevel.Current.Score);
        Assert.False(missions.maxHeightSuccess);
        Assert.False(missions.IsLevelOnSuccess);

        MissionHeightGraphic graphic = MissionHeightGraphic.Instance;
        Transform target = EngineHost.GetField<GameObject>(graphic, "targetUI").transform, current = EngineHost.GetField<GameObject>(graphic, "currentUI").transform;
        // The target marker is drawn at y -1, and the current-height marker starts at 1.475. Its
        // line runs from x -12 to x 12 in local space.
        Assert.Equal(-1f, target.position.y);
        Assert.Equal(1.475f, current.position.y, 3);
        LineRenderer line = current.GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(-12f, 0f), line.GetPosition(0));
        Assert.Equal(new Vector3(12f, 0f), line.GetPosition(1));

        MissionLevel.Break("Brick1", "Brick2", "Brick3");
        EngineHost.Run(0.1f);
        Assert.True(missions.maxHeightSuccess);
        Assert.True(missions.IsLevelOnSuccess);
        // After 0.1 s the current marker is between its old and new heights. After 3 more seconds
        // it has settled at -1.525.
        Assert.InRange(current.position.y, -1.5f, 1.4f);
        EngineHost.Run(3f);
        Assert.Equal(-1.525f, current.position.y, 2);
    }

    [Fact]
    public void MissionDestroyCountsItsDestroyedTargetsOnItsUI()
    {
        MissionLevel.Open();
        GameObject prefab = EngineHost.Asset(() =>
        {
            GameObject ui = new GameObject("MissionDestroyUI", typeof(RectTransform), typeof(MissionDestroyUI));
            GameObject text = new GameObject("Count", typeof(RectTransform), typeof(Text)), image = new GameObject("Icon", typeof(RectTransform), typeof(Image));
            text.transform.SetParent(ui.transform, false);
            image.transform.SetParent(ui.transform, false);
            EngineHost.SetField(ui.GetComponent<MissionDestroyUI>(), "scoreUI", text.GetComponent<Text>());
            EngineHost.SetField(ui.GetComponent<MissionDestroyUI>(), "imageUI", image.GetComponent<Image>());
            return ui;
        });
        // Builds a destroy mission by hand. The target is the Wall object, at least 2 must be
        // destroyed, and a UI prefab is made in code with its text and image fields set.
        MissionDestroy mission = new MissionDestroy { showMissionUI = true };
        EngineHost.SetField(mission, "objectToDestroy", new System.Collections.Generic.List<GameObject> { GameObject.Find("Wall") });
        EngineHost.SetField(mission, "MissionDestroyUI", prefab);
        EngineHost.SetField(mission, "minimumToDestroy", 2);

        mission.Start();
        Text count = GameObject.Find("MissionsUI").GetComponentInChildren<Text>();
        string[] shown = new string[3];
        for (int i = 0; i < 3; i++)
        {
            // The first pass breaks nothing, then Brick1 and Brick2 are broken in turn. Each pass
            // calls Check twice, so the expected counts 0/2, 1/2 and 2/2 show that a repeated
            // Check does not count a target twice.
            if (i > 0) MissionLevel.Break("Brick" + i);
            mission.Check();
            mission.Check();
            EngineHost.Frame(Player.Step);
            shown[i] = count.text;
            Assert.Equal(i == 2, mission.IsSuccess);
        }
        Assert.Equal(new[] { "0/2", "1/2", "2/2" }, shown);
        // After reaching the minimum, the count text is expected to turn yellow.
        Assert.Equal(Color.yellow, count.color);
    }

    [Fact]
    public void LevelWithNothingLeftToDoEndsInAFailWhileTheHeightGoalIsMissed()
    {
        // The analytics log is cleared first so that the final check only sees events from this
        // run.
        FirebaseAnalytics.Logged.Clear();
        Player player = MissionLevel.OpenWithOnly("Dynamite");
        // Bronze 0 means the score never blocks success, so only the height line can fail the
        // level.
        MissionLevel.Missions(0, maxHeight: -0.5f);
        player.Run("press dynamite");
        player.Run("drag 100 216");
        player.Run("release");
        player.Run("wait 8");
        // The dynamite is placed but not set off, and the level must not end while it is waiting.
        Assert.False(MissionsManager.Instance.IsLevelOver);

        player.Run("click ExplosionButton");
        MissionLevel.Until(() => MissionsManager.Instance.IsLevelOver);
        // Once the level is over, forceFail follows within 0.1 s. The fail panel appears about 2 s
        // later, between 1.9 and 2.1 s.
        Assert.True(MissionLevel.Until(() => MissionsManager.Instance.forceFail) < 0.1f);
        Assert.DoesNotContain("FailPanel", player.Run("wait 1.9"));
        Assert.Contains("panels: FailPanel", player.Run("wait 0.2"));
        string end = player.Run("wait 1");
        Assert.Contains("Score \"Score: 0\"", end);
        Assert.Contains("HeightMission \"Too high!\"", end);
        // No analytics event is expected for this failed level.
        Assert.Empty(FirebaseAnalytics.Logged);
    }
}

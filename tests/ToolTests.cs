/*
 * Covers small utilities: the error manager's log counters, the frame-rate-limited spawner, the
 * debug-only load test object, JSON node reads, the point-in-collider check, the scene singleton,
 * kinetic energy and the list pool. Call invokes a private parameterless instance method by name
 * through reflection and casts its result to string.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using WaterBuoyancy;
using Xunit;

public class ToolTests
{
    static string Call(object target, string method)
    {
        return (string)target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
    }

    [Fact]
    public void TheErrorManagerOfTheGameCountsLogLinesByTextAndType()
    {
        Host.Play();
        ErrorManager errors = GameSingleton<ErrorManager>.Instance;
        Debug.LogWarning("slow frame");
        Assert.True(EngineHost.GetField<bool>(errors, "hasWarn"));
        Assert.False(EngineHost.GetField<bool>(errors, "hasError"));
        Debug.LogError("no level");
        Debug.LogError("no level");
        Debug.LogWarning("no level");
        Assert.True(EngineHost.GetField<bool>(errors, "hasError"));
        // Errors and warnings are counted per text in separate lists, so the two "no level" errors
        // give (2). The warning with the same text counts under warnings, after "slow frame" in
        // logging order. Each entry ends in a newline and a tab.
        Assert.Equal("no level (2)\n\t", Call(errors, "GetErrors"));
        Assert.Equal("slow frame (1)\n\tno level (1)\n\t", Call(errors, "GetWarns"));
    }

    [Fact]
    public void TheSpawnerSpawnsUntilTheSmoothedFrameRateDropsUnderItsLimit()
    {
        Host.Start();
        GameObject box = EngineHost.Asset(() => new GameObject("Box", typeof(Rigidbody2D), typeof(BoxCollider2D)));
        Spawner spawner = EngineHost.Place(() => new GameObject("Spawner", typeof(Spawner))).GetComponent<Spawner>();
        spawner._gameObject = box;
        spawner.init = 3;
        spawner.time = 0.1f;
        spawner.limitFPS = 30f;
        EngineHost.Run(1f);
        // Starting from init 3 and spawning every 0.1 s, one second yields 10 to 14 objects.
        // Frames of 0.1 s run at 10 fps, so after five of them the smoothed rate falls under 30
        // and twenty more frames add nothing.
        Assert.InRange(spawner.count, 10, 14);
        for (int i = 0; i < 5; i++) EngineHost.Frame(0.1f);
        int stopped = spawner.count;
        for (int i = 0; i < 20; i++) EngineHost.Frame(0.1f);
        Assert.Equal(stopped, spawner.count);
    }

    [Fact]
    public void LoadTestLevelIsKeptOnlyInDebugBuilds()
    {
        Host.Start();
        GameObject release = EngineHost.Place(() => new GameObject("LoadTest", typeof(LoadTestLevel)));
        EngineHost.Frame(0.02f);
        // Outside a debug build the object destroys itself within a frame.
        Assert.True(release == null);
        EngineHost.IsDebugBuild = true;
        try
        {
            GameObject debug = EngineHost.Place(() => new GameObject("LoadTest", typeof(LoadTestLevel)));
            EngineHost.Frame(0.02f);
            Assert.False(debug == null);
        }
        finally { EngineHost.IsDebugBuild = false; }
    }

    [Fact]
    public void JsonIsReadThroughItsNodes()
    {
        SimpleJSON.JSONNode levels = SimpleJSON.JSON.Parse("{\"levels\":[{\"name\":\"W01\",\"stars\":3}]}")["levels"];
        Assert.Equal("W01", levels[0]["name"].Value);
        Assert.Equal("3", levels[0]["stars"].Value);
        // A missing array index gives a node whose Value is null, with no exception.
        Assert.Null(levels[1]["name"].Value);
    }

    [Fact]
    public void APointIsInsideAColliderUnlessTheRayTowardItsCentreHitsIt()
    {
        Host.Start();
        Collider box = EngineHost.Place(() => new GameObject("Box", typeof(Collider))).GetComponent<Collider>();
        box.transform.localScale = new Vector3(2f, 2f, 2f);
        Bounds bounds = box.bounds;
        Assert.False(ColliderUtils.IsPointInsideCollider(new Vector2(3f, 0f), box, ref bounds));
        // For the 2-unit box at the origin, (3, 0) lies outside and (0.5, 0.5) inside.
        Assert.True(ColliderUtils.IsPointInsideCollider(new Vector2(0.5f, 0.5f), box, ref bounds));
    }

    [Fact]
    public void ASceneSingletonKeepsItsFirstInstanceAndADisabledCopyWakesWithoutTakingTheSlot()
    {
        Play.Player player = Host.Play();
        SceneSingletonContainer Place(bool enabled) => EngineHost.Place(() =>
        {
            GameObject copy = new GameObject("Container", typeof(SceneSingletonContainer));
            copy.GetComponent<SceneSingletonContainer>().enabled = enabled;
            return copy;
        }).GetComponent<SceneSingletonContainer>();
        Assert.False(SceneSingletonContainer.HasInstance);
        Place(false);
        Assert.DoesNotContain("problems", player.Run("wait 0.1"));
        // A disabled container takes no instance slot and reports no problems. Of two enabled
        // ones, the first stays the instance.
        Assert.False(SceneSingletonContainer.HasInstance);
        SceneSingletonContainer first = Place(true);
        Place(true);
        player.Run("wait 0.1");
        Assert.Same(first, SceneSingletonContainer.Instance);
    }

    [Fact]
    public void KineticEnergyIsHalfTheMassTimesTheSquaredSpeed()
    {
        Host.Start();
        Rigidbody2D body = EngineHost.Place(() => new GameObject("Body", typeof(Rigidbody2D))).GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(2f, 0f);
        // The body keeps Unity's default mass of 1, so ½ · 1 · 2² = 2.
        Assert.Equal(2f, GameUtil.KineticEnergy(body));
    }

    [Fact]
    public void ListPoolHandsBackTakenListsCleared()
    {
        List<int> list = ListPool<int>.Get();
        list.Add(7);
        ListPool<int>.Release(list);
        List<int> again = ListPool<int>.Get();
        Assert.Same(list, again);
        Assert.Empty(again);
        // The released list comes back emptied on the next Get, and a further Get while it is out
        // returns a different list.
        Assert.NotSame(again, ListPool<int>.Get());
    }
}

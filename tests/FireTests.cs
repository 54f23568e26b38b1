/*
 * Checks fire on level 1: burns that grow and spread, an effect handed off when its block breaks,
 * the level staying open while things burn, magma igniting what falls in, and a rolling stone
 * lighting what it hits. Helpers fetch named components, while Run and Frame advance engine time.
 * FireLoops counts the fire sounds still playing, which is compared with FireUtil.OnFireCount.
 */
using System;
using Play;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Demo;
using static UnityEngine.EngineHost;

public class FireTests
{
    static FireableDestructible Fire(string name) { return Get<FireableDestructible>(name); }

    /// <summary>
    /// Only playing sources whose name starts with FireSound are counted, so a fire whose loop has
    /// stopped drops out.
    /// </summary>
    static int FireLoops() { return Array.FindAll(Object.FindObjectsOfType<AudioSource>(), s => s.name.StartsWith("FireSound") && s.isPlaying).Length; }

    [Fact]
    public void AFireBurnsHarderWithTimeSpreadsAndHandsItsEffectOnWhenItsBlockBreaks()
    {
        Level();
        FireableDestructible first = Fire("Block1"), second = Fire("Block2"), third = Fire("Block3");
        Destructible block = first.GetComponent<Destructible>();
        first.ReceiveFire(0.01f);
        GameObject effect = first.GetComponentInChildren<ParticleSystem>().gameObject;
        Run(0.1f);
        // This is the damage over the first 0.1 seconds, taken from a full resistance of 10.
        float early = 10f - block.currentResistance;
        // The fire reaches Block2 between 0.46 and 0.52 seconds after ignition, and Block3 not
        // yet.
        Run(0.36f);
        Assert.False(second.OnFire);
        Run(0.06f);
        Assert.True(second.OnFire && !third.OnFire);
        // Once put out, Block2 catches again from Block1 within 0.26 seconds.
        second.Extinguish();
        Run(0.26f);
        Assert.True(second.OnFire);
        float before = block.currentResistance;
        Run(0.1f);
        // A later 0.1 seconds must deal over 10 percent more than the early figure, showing the
        // burn grows.
        Assert.True(before - block.currentResistance > early * 1.1f);
        Assert.True(FireUtil.OnFireCount == 2 && FireLoops() == 2);

        // Breaking Block1 detaches its fire effect while the effect is still active. One frame
        // later it is off, and one fire with one sound remains.
        block.ApplyDamage(100f);
        Assert.True(effect.transform.parent == null && effect.activeSelf);
        Frame(0.02f);
        Assert.True(!effect.activeSelf && FireUtil.OnFireCount == 1 && FireLoops() == 1);
    }

    [Fact]
    public void TheLevelGoesOnWhileSomethingBurns()
    {
        Player player = Level();
        // With the stock emptied, no fail panel shows during 8 seconds of burning, by which time
        // all three blocks are alight. Once they are put out, the fail panel appears within 3
        // seconds.
        Inventory.ItemCount = 0;
        Fire("Block1").ReceiveFire(0.00001f);
        Assert.DoesNotContain("FailPanel", player.Run("wait 8"));
        Assert.Equal(3, FireUtil.OnFireCount);
        foreach (string name in new[] { "Block1", "Block2", "Block3" }) Fire(name).Extinguish();
        Assert.Contains("panels: FailPanel", player.Run("wait 3"));
    }

    [Fact]
    public void MagmaIgnitesAndWearsDownWhatFallsInWithBubbles()
    {
        Level();
        GameObject bubble = Asset(() => new GameObject("Bubble", typeof(AutoRecycle)));
        // The magma is a 0.6 by 0.5 trigger centred at 2 -2. Block1 in it is lit at once and
        // barely worn after 0.1 seconds, and below 9 by 0.6 seconds. The bubble appears at y
        // -1.75, the box's top edge.
        Thing("Magma", new Vector2(2f, -2f), m =>
        {
            BoxCollider2D box = m.GetComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.6f, 0.5f);
            m.GetComponent<Magma>().LavaBubbleSplash = bubble;
        }, typeof(BoxCollider2D), typeof(Magma));
        Destructible block = D("Block1");
        Run(0.1f);
        Assert.True(block.GetComponent<FireableDestructible>().OnFire && block.currentResistance > 9.9f);
        Run(0.5f);
        Assert.True(block.currentResistance < 9f);
        Assert.Equal(new Vector3(2f, -1.75f), GameObject.Find("Bubble(Clone)").transform.position);
    }

    [Fact]
    public void ARollingFireStoneLightsTheNearestFireableItHits()
    {
        Level();
        // Three fireables, F0 to F2, stand from x -4, and the stone starts at -5.5 rolling right
        // at 5 units per second. After 0.5 seconds, only F2 is lit.
        Column("F", new Vector2(-4f, -2f), 3, true);
        Thing("Stone", new Vector2(-5.5f, 0f), null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(RollingFireStone))
            .GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        Run(0.5f);
        Assert.Equal(new[] { false, false, true }, Array.ConvertAll(new[] { "F0", "F1", "F2" }, f => Fire(f).OnFire));
    }
}

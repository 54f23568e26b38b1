using System;
using System.Collections.Generic;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Modifier = ChangeSpriteWithResistance.SpriteModifier;
using static Demo;
using static UnityEngine.EngineHost;

/// <summary>The example's level 1, and more of its blocks and walls placed into it as the editor would.</summary>
static class Demo
{
    /// <summary>
    /// Scenes.Block is looked up with only these flags, so it has to be a non-public static method:
    /// otherwise GetMethod returns null and the Invoke in Block throws.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

    public static Player Level() { return Host.Level(); }

    /// <summary>
    /// Each name passed here has to reach the intended object, so the tests give every block, brick
    /// and thing they look up a name of its own.
    /// </summary>
    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public static Destructible D(string name) { return Get<Destructible>(name); }
    /// <summary>
    /// One hundred is ten times the resistance of 10 that a fresh block shows in these tests, so a
    /// single call is expected to break it.
    /// </summary>
    public static void Break(string name) { D(name).ApplyDamage(100f); }

    /// <summary>
    /// Takes name and value pairs: Set(m, "percent", 0.5f, "sprite", cracked) sets two fields, in
    /// passes i = 0 and i = 2. An odd count reads past the end and throws. Returning target lets
    /// calls nest inside initialisers.
    /// </summary>
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2) SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
        return target;
    }

    /// <summary>The example's wooden block (Scenes.Block); edit runs before its Awake.</summary>
    public static Destructible Block(string name, Vector2 at, Action<GameObject> edit = null, Transform parent = null, bool loose = true)
    {
        parent = parent ?? LevelContainer.Instance.transform;
        return Place(() =>
        {
            typeof(Scenes).GetMethod("Block", Hidden).Invoke(null, new object[] { name, parent, at, loose });
            // The new block is taken to be the parent's last child, so Scenes.Block has to append
            // it there.
            GameObject block = parent.GetChild(parent.childCount - 1).gameObject;
            edit?.Invoke(block);
            return block;
        }).GetComponent<Destructible>();
    }

    public static Wall Column(string name, Vector2 at, int bricks, bool loose = false)
    {
        return Place(() =>
        {
            // Brick i sits i units above at, as a child of the wall: Column("C", (-4, -2), 5) puts
            // C0 to C4 at y -2 to 2.
            GameObject wall = Object.Instantiate(Resources.Load<GameObject>(Wall.Tag), at, Quaternion.identity, LevelContainer.Instance.transform);
            for (int i = 0; i < bricks; i++) Block(name + i, at + Vector2.up * i, null, wall.transform, loose);
            return wall;
        }).GetComponent<Wall>();
    }

    public static GameObject Thing(string name, Vector2 at, Action<GameObject> edit, params Type[] components)
    {
        return Place(() =>
        {
            GameObject thing = new GameObject(name, components);
            thing.transform.position = at;
            edit?.Invoke(thing);
            return thing;
        });
    }
}

public class DestructionTests
{
    /// <summary>
    /// Blocks the tests add go here; the ram in the impact test starts half a unit to its left so
    /// that it strikes them.
    /// </summary>
    static readonly Vector2 Free = new Vector2(-3f, 0f);

    static Sprite Art(string name) { return Sprite.Create(name, new Rect(0f, 0f, 64f, 64f)); }

    [Fact]
    public void HitsOverTheMinimumWearABlockDownAndBreakItOnce()
    {
        Level();
        Destructible block = D("Block1");
        int broke = 0;
        block.onBrokeEvent += me => broke++;
        // A plain hit of one is expected to be refused, the same hit with the second argument true
        // to count, and a negative hit to be refused even then.
        Assert.False(block.ApplyDamage(1f));
        Assert.True(block.ApplyDamage(1f, true));
        Assert.False(block.ApplyDamage(-5f, true));
        // With the factor at 0.5, a hit of two is expected to leave 5, and a hit of five then to
        // break the block. Later damage and a direct Broke() call must not raise onBrokeEvent
        // again, so broke stays 1.
        block.resistanceFactor = 0.5f;
        Assert.True(block.ApplyDamage(2f));
        Assert.Equal(5f, block.currentResistance, 3);
        Assert.True(block.ApplyDamage(5f));
        Assert.False(block.ApplyDamage(5f));
        block.Broke();
        Assert.Equal(1, broke);

        // Turning the block off and on is expected to reset its resistance to 5, which is half the
        // 10 of a default block.
        Destructible half = Block("Half", Free, b => b.GetComponent<Destructible>().initialResistance = 0.5f);
        half.ApplyDamage(2f, true);
        half.gameObject.SetActive(false);
        half.gameObject.SetActive(true);
        Assert.Equal(5f, half.currentResistance);
    }

    [Fact]
    public void ImpactsFasterThanFiveDamageAndCrackTheSprite()
    {
        Level();
        Sprite scratched = Art("Scratched"), cracked = Art("Cracked");
        Material alpha = new Material("Alpha"), opaque = new Material("Opaque");
        // Judging by the checks below, a modifier applies once resistance falls to its percent of
        // the start: 0.9 gives scratched, 0.5 gives cracked. A modifier with hasAlpha uses
        // spriteDefault's material, and one without uses spriteDefaultNoAlpha's.
        Destructible crate = Block("Crate", Free, b => Set(b.AddComponent<ChangeSpriteWithResistance>(), "spriteDefault", alpha, "spriteDefaultNoAlpha", opaque,
            "spriteModifiers", new List<Modifier> {
                Set(new Modifier(), "percent", 0.5f, "sprite", cracked),
                Set(new Modifier { hasAlpha = true }, "percent", 0.9f, "sprite", scratched) }));
        SpriteRenderer sprite = crate.GetComponent<SpriteRenderer>();
        Sprite fresh = sprite.sprite;
        Material first = sprite.sharedMaterial;
        // Each pass first checks that resistance is still 10, so the ram at speed 5 has to leave
        // the crate whole. The pass at speed 6 is then expected to bring it down to between 8 and
        // 9.
        foreach (float speed in new[] { 5f, 6f })
        {
            Assert.Equal(10f, crate.currentResistance);
            // A fresh ram of mass 10 starts half a unit left of the crate, moving right. Each pass
            // runs 0.1 seconds to let it hit.
            Rigidbody2D ram = Thing("Ram", new Vector2(-3.5f, 0f), null, typeof(Rigidbody2D), typeof(BoxCollider2D)).GetComponent<Rigidbody2D>();
            ram.mass = 10f;
            ram.velocity = new Vector2(speed, 0f);
            Run(0.1f);
        }
        Assert.InRange(crate.currentResistance, 8f, 9f);
        Assert.True(sprite.sprite == scratched && sprite.sharedMaterial == alpha);
        // Four more damage takes 8 to 9 down to 4 to 5, which is at most half of 10. That brings
        // in the 0.5 modifier and the opaque material after one frame.
        crate.ApplyDamage(4f);
        Frame(0.02f);
        Assert.True(sprite.sprite == cracked && sprite.sharedMaterial == opaque);
        crate.gameObject.SetActive(false);
        crate.gameObject.SetActive(true);
        Assert.True(sprite.sprite == fresh && sprite.sharedMaterial == first);
    }

    [Fact]
    public void ABrokenBlockScoresWithAToastInsideTheLevelUntilItIsOver()
    {
        Player player = Level();
        LevelDatas level = PlayerDatas.Instance.getCurrentLevel();
        Destructible first = D("Block1"), high = D("Block2");
        first.ApplyDamage(100f);
        Assert.False(first.gameObject.activeSelf);
        // Block2 is moved up to y 11 before it breaks. Both blocks score 10 each, making 20, yet
        // the screen is expected to show only one "10" toast and no x2.
        high.transform.position = new Vector3(3f, 11f);
        high.ApplyDamage(100f);
        Assert.Equal(20, level.Score);
        Assert.Contains("Points \"10\"", player.Run("wait 0.1"));
        Assert.DoesNotContain("Points \"10\" x2", player.Screen());
        // Six pieces at 10 each make the final 60, so the block placed after the SuccessPanel is
        // expected to add nothing.
        foreach (string name in new[] { "Block3", "Brick1", "Brick2", "Brick3" }) Break(name);
        Assert.Contains("panels: SuccessPanel", player.Run("wait 10"));
        Block("Late", Free).ApplyDamage(100f);
        Assert.Equal(60, level.Score);
    }

    [Fact]
    public void ABrokenChestGivesItsItemWithAToast()
    {
        Player player = Level();
        // The chest gives the ItemPrefab of an InventorySlot already in the scene, and the screen
        // is expected to list that item as x2.
        GameObject dynamite = Object.FindObjectOfType<InventorySlot>().ItemPrefab;
        Block("Chest", Free, b => Set(b.AddComponent<AddItemOnBroke>(), "item", dynamite)).ApplyDamage(100f);
        string screen = player.Run("wait 0.1");
        Assert.Contains(dynamite.name + " x2", screen);
        Assert.Contains("Points \"+ 1\"", screen);
    }

    [Fact]
    public void ABrokenCrateSpawnsItsPiecesAndParticlesAndDustUpToAHundred()
    {
        Level();
        GameObject piece = Asset(() => new GameObject("Piece", typeof(Rigidbody2D), typeof(AutoRecycle)));
        GameObject sparks = Asset(() => new GameObject("Sparks", typeof(ParticleSystem), typeof(AutoRecycle)));
        sparks.GetComponent<ParticleSystem>().loop = true;
        Action<GameObject> edit = b =>
        {
            // A 90 degree turn about z maps the local (1, 0) to world (0, 1). So the spawned piece
            // is expected one unit above the crate, turned 90 degrees.
            b.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            Set(b.AddComponent<InstantiateGameObjectOnBroke>(), "transfertVelosity", true).spawnConfigurations = new[] { new SpawnConfiguration(piece) { localPosition = Vector2.right } };
            Set(b.AddComponent<PlayParticleSystemOnBroke>(), "component2D", b.GetComponent<Destructible>(), "paritcleSystemList", new[] { sparks.GetComponent<ParticleSystem>() });
        };
        Destructible crate = Block("Crate", Free, edit);
        // The crate moves up at 3 for one frame, so LastVelocity holds a value for the spawned
        // piece's velocity to be compared with.
        crate.Rigidbody2D.velocity = new Vector2(0f, 3f);
        Frame(0.02f);
        Vector3 at = crate.transform.position;
        crate.ApplyDamage(100f);
        Transform spawned = GameObject.Find("Piece(Clone)").transform;
        Assert.True(Vector3.Distance(at + Vector3.up, spawned.position) < 0.001f && spawned.GetComponent<Rigidbody2D>().velocity.Equals(crate.LastVelocity));
        Assert.Equal(at, GameObject.Find("Sparks(Clone)").transform.position);
        Assert.Equal(90f, spawned.eulerAngles.z, 3);
        // Once the piece is off, a second crate placed at x -13 is expected to break within 1.1
        // seconds. The piece is then expected back in use, active and turned again, and only one
        // Sparks clone is expected.
        spawned.gameObject.SetActive(false);
        Destructible lost = Block("Lost", new Vector2(-13f, 0f), edit);
        Run(1.1f);
        Assert.True(lost.IsBroked);
        Assert.True(spawned.gameObject.activeSelf);
        Assert.Equal(90f, spawned.eulerAngles.z, 3);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Sparks(Clone)");

        GameObject dust = Asset(() => new GameObject("Dust", typeof(Rigidbody2D), typeof(Destructible), typeof(AutoRecycle)));
        Set(dust.GetComponent<Destructible>(), "component2DType", Component2DType.DUST, "materialProperties", crate.materialProperties);
        // Converting 99 zeros builds 99 spawn configurations of the dust asset.
        Destructible dusty = Block("Dusty", new Vector2(-5f, 0f), b => b.AddComponent<InstantiateGameObjectOnBroke>().spawnConfigurations = Array.ConvertAll(new int[99], i => new SpawnConfiguration(dust)));
        dusty.GetComponent<InstantiateGameObjectOnBroke>().IsDust = true;
        // Each break of dusty is expected to add its 99 dust pieces, giving 198 after two breaks,
        // and a third break is expected to add none.
        dusty.ApplyDamage(100f);
        dusty.gameObject.SetActive(true);
        dusty.ApplyDamage(100f);
        Assert.Equal(198, Destructible.DustInGame.Count);
        dusty.gameObject.SetActive(true);
        dusty.ApplyDamage(100f);
        Assert.Equal(198, Destructible.DustInGame.Count);
    }

    [Fact]
    public void ABrokenBrickSplitsItsWallAndLoneBricksFallFree()
    {
        Level();
        Wall wall = Get<Wall>("Wall");
        Destructible top = D("Brick3");
        // The three-brick wall has a collider 3 units tall, and its top brick's own collider is
        // expected to be off while the brick is inside it.
        Assert.True(wall.BoxCollider2D.size.y == 3f && !top.collider2D.enabled);
        // Breaking the middle brick leaves Brick3 alone. The wall is then expected off, and Brick3
        // unparented, with its collider on and its body not kinematic.
        Break("Brick2");
        Assert.False(wall.gameObject.activeSelf);
        Assert.True(top.transform.parent == null && top.collider2D.enabled && !top.Rigidbody2D.isKinematic);

        Wall column = Column("C", new Vector2(-4f, -2f), 5);
        Frame(0.02f);
        // Breaking C2 of five is expected to move C3 and C4 into a new wall under the level
        // container, while C0 and C1 stay in the column.
        Break("C2");
        Frame(0.02f);
        Wall far = D("C4").GetComponentInParent<Wall>();
        Assert.Same(LevelContainer.Instance.transform, far.transform.parent);
        Assert.Equal(new[] { "C3", "C4" }, far.Children.ConvertAll(d => d.name));
        Assert.Equal(new[] { "C0", "C1" }, column.Children.ConvertAll(d => d.name));
        // C3 and C4 were placed 3 and 4 units above the column's base, and a collider 2 tall
        // centred at 3.5 spans exactly those two.
        Assert.True(far.BoxCollider2D.size.y == 2f && far.BoxCollider2D.offset.y == 3.5f);

        Wall pair = Column("P", new Vector2(-6f, -2f), 2);
        // Both props hang under the two-brick wall. Breaking P0 leaves P1 alone, and neither prop
        // is expected to keep a parent.
        GameObject[] props = Array.ConvertAll(new[] { 0, 1 }, i => Thing("Prop", new Vector2(-6f, -2f), p => p.transform.SetParent(pair.transform)));
        Frame(0.02f);
        Break("P0");
        Assert.DoesNotContain(props, p => p.transform.parent != null);
    }

    [Fact]
    public void AFragmentShowsWhenItsNeighbourBrickBreaks()
    {
        Level();
        // Fragment i goes under Brick i, so the arrays below read Brick1, Brick2 and Brick3 in
        // that order.
        GameObject[] fragments = Array.ConvertAll(new[] { 1, 2, 3 }, i => Thing("Fragment", Vector2.zero, f =>
        {
            f.transform.SetParent(GameObject.Find("Brick" + i).transform);
            f.GetComponent<WallPartsFragmentJoin>().edgeTopIfMiddle = true;
        }, typeof(SpriteRenderer), typeof(WallPartsFragmentJoin)));
        Frame(0.02f);
        Assert.DoesNotContain(fragments, f => f.activeSelf);
        Break("Brick3");
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(fragments, f => f.activeSelf));
        Break("Brick2");
        Assert.Equal(new[] { true, true, true }, Array.ConvertAll(fragments, f => f.activeSelf));
    }

    [Fact]
    public void ABracketFollowsItsBricksIntoNewWallsAndBreaksWithThem()
    {
        Level();
        Destructible top = D("Brick3"), block = D("Block3");
        // The bracket links Brick3 to Block3. While Brick3 is inside Wall, the joint is expected
        // on the wall, holding Block3's body with a zero connected anchor.
        Destructible bracket = Thing("Bracket", new Vector2(3.5f, 1f), b =>
        {
            Set(b.GetComponent<Destructible>(), "component2DType", Component2DType.STRUCTURE_STUFF, "materialProperties", top.materialProperties).IsBreakable = true;
            Set(b.GetComponent<ShelfBracket>(), "firstConnected", top, "secondConnected", block);
        }, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Destructible), typeof(ShelfBracket)).GetComponent<Destructible>();
        FixedJoint2D joint = Get<FixedJoint2D>("Wall");
        Assert.Same(block.Rigidbody2D, joint.connectedBody);
        Assert.Equal(Vector2.zero, joint.connectedAnchor);
        // After Brick3 leaves the wall, it is expected to hold its own joint to Block3 with the
        // bracket still whole. Breaking Block3 then breaks the bracket and removes that joint.
        Break("Brick2");
        Frame(0.02f);
        Assert.True(joint == null && !bracket.IsBroked);
        Assert.Same(block.Rigidbody2D, top.GetComponent<FixedJoint2D>().connectedBody);
        block.ApplyDamage(100f);
        Frame(0.02f);
        Assert.True(bracket.IsBroked && top.GetComponent<FixedJoint2D>() == null);
    }

    [Fact]
    public void WhatLeavesTheLevelBreaksOrGoesOnceASecond()
    {
        Player player = Level();
        Destructible first = D("Block1"), second = D("Block2");
        // At x -13, Block1 gets at most 60 frames of 0.02 seconds, 1.2 seconds in all, to break.
        first.transform.position = new Vector3(-13f, -2f);
        for (int i = 0; i < 60 && !first.IsBroked; i++) Frame(0.02f);
        // Block2 cannot break, so below the level it is expected to be turned off instead of
        // broken: still on at 0.9 seconds and off by 1.1.
        second.IsBreakable = false;
        second.transform.position = new Vector3(0f, -7f);
        Run(0.9f);
        Assert.True(first.IsBroked && second.gameObject.activeSelf);
        Run(0.2f);
        Assert.False(second.gameObject.activeSelf || second.IsBroked);

        Wall wall = Get<Wall>("Wall");
        foreach (Destructible brick in wall.Children) brick.IsBreakable = false;
        // With its bricks unbreakable, the wall is expected to stay at y -7.5 and to be turned off
        // at y -9.
        wall.transform.position = new Vector3(3f, -7.5f);
        Run(1.1f);
        Assert.True(wall.gameObject.activeSelf);
        wall.transform.position = new Vector3(3f, -9f);
        Run(1.1f);
        Assert.False(wall.gameObject.activeSelf);

        // ItemInScene is taken to list the two items in the order they were placed. Moved to x 13,
        // both are expected off after 1.1 seconds.
        DragTests.Place(player, "dynamite", "700 216");
        DragTests.Place(player, "firebomb", "600 300");
        GameObject dynamite = BaseItemBehaviour.ItemInScene[0].gameObject, firebomb = BaseItemBehaviour.ItemInScene[1].gameObject;
        dynamite.transform.position = firebomb.transform.position = new Vector3(13f, 0f);
        Run(1.1f);
        Assert.False(dynamite.activeSelf || firebomb.activeSelf);
    }

    [Fact]
    public void PoolsReuseWhatWasTurnedOffWithinTheirLimitPreloadAndOutliveTheScene()
    {
        Player player = Level();
        SimplePoolManager.Pool pool = GameSingleton<SimplePoolManager>.Instance.GetPool(Asset(() => new GameObject("Shard", typeof(AutoRecycle))));
        // With a limit of 2, a third Spawn is expected to give null until one of the two objects
        // is turned off, and then to return that same object.
        pool.LimitSize = 2;
        GameObject first = pool.Spawn();
        Assert.NotNull(pool.Spawn());
        Assert.Null(pool.Spawn());
        first.SetActive(false);
        Assert.Same(first, pool.Spawn());

        GameObject spark = Asset(() => new GameObject("Spark", typeof(AutoRecycle)));
        // After one frame, the spark pool's container is expected to hold the 3 preloaded sparks,
        // and three Spawn calls are expected to reuse them rather than add more.
        Thing("Preloader", Vector2.zero, null, typeof(PoolPreloader)).GetComponent<PoolPreloader>().preload =
            new List<PoolPreloader.PoolPreload> { new PoolPreloader.PoolPreload { GameObject = spark, Quantity = 3 } };
        Frame(0.02f);
        Transform sparks = SimplePoolManager.Container.Find("Spark_PoolContainer");
        for (int i = 0; i < 3; i++) GameSingleton<SimplePoolManager>.Instance.Spawn(spark);
        Assert.Equal(3, sparks.childCount);

        // After Pause, Retry and one second, breaking Block1 again is expected to bring up the
        // very same Toast object as before.
        Break("Block1");
        Toast toast = Object.FindObjectOfType<Toast>();
        player.Run("click Pause");
        player.Run("click Retry");
        player.Run("wait 1");
        Break("Block1");
        Assert.Same(toast, Object.FindObjectOfType<Toast>());
    }

    [Fact]
    public void EffectsEndWithTheirParticlesAndRestingDebrisFades()
    {
        Level();
        // There is one effect for each way of ending. Between 0.9 and 1.5 seconds the first two
        // are expected turned off and the DestroyAtEnd one destroyed.
        GameObject[] effects = Array.ConvertAll(new[] { typeof(AutoDisable), typeof(DisableAtEnd), typeof(DestroyAtEnd) }, end => Thing("Effect", Vector2.zero, null, typeof(ParticleSystem), end));
        // The speed, 0 or 3, also sets each piece's y, which keeps them 3 units apart. Only the
        // resting piece is expected to fade: half gone at 1.5 seconds and off by 2.
        SpriteRenderer[] debris = Array.ConvertAll(new[] { 0f, 3f }, speed => Thing("Debris", new Vector2(-6f, speed), d =>
        {
            Set(d.GetComponent<AutoFading>(), "speed", 1f, "spriteRenderer", d.GetComponent<SpriteRenderer>());
            d.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0f);
        }, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AutoFading)).GetComponent<SpriteRenderer>());
        Run(0.9f);
        Assert.All(effects, e => Assert.True(e.activeSelf));
        Run(0.6f);
        Assert.True(!effects[0].activeSelf && !effects[1].activeSelf && effects[2] == null);
        Assert.InRange(debris[0].color.a, 0.4f, 0.6f);
        Assert.Equal(1f, debris[1].color.a);
        Run(0.5f);
        Assert.False(debris[0].gameObject.activeSelf);
    }

    [Fact]
    public void BodiesAreHeldToThirtyStartWithoutSpinningAndStrayPiecesGo()
    {
        Level();
        Rigidbody2D wall = Get<Rigidbody2D>("Wall");
        wall.velocity = new Vector2(40f, 0f);
        Frame(0.02f);
        Assert.InRange(wall.velocity.magnitude, 29f, 30f);
        // The log's rotation is expected frozen at 0.4 seconds and free by 0.6. The piece is
        // expected to turn off within 0.2 seconds of losing its parent.
        Rigidbody2D log = Thing("Log", new Vector2(-6f, 0f), null, typeof(Rigidbody2D), typeof(LinearDragStartFixed)).GetComponent<Rigidbody2D>();
        GameObject piece = Thing("Piece", Vector2.zero, p => p.transform.SetParent(log.transform), typeof(DisableIfNoParent));
        Run(0.4f);
        Assert.True(log.freezeRotation && piece.activeSelf);
        piece.transform.SetParent(null);
        Run(0.2f);
        Assert.False(log.freezeRotation || piece.activeSelf);
    }
}

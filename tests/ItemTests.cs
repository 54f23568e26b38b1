/*
 * Checks each item after it is dropped on level 1: the explosion button, dynamite, fire, clamp and
 * drop bombs, a mine, the purple orb, the weight, and scripted extra explosions. Level, Place and
 * Item come from DragTests. Items are placed by screen point, then time runs through wait commands
 * or EngineHost.Frame. Checks read the screen text and the Destructible state of named blocks.
 * Some tests build objects with EngineHost.Place and fill private fields with EngineHost.SetField
 * to reach setups the level lacks.
 */
using System.Collections.Generic;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DragTests;

public class ItemTests
{
    static Destructible Block(string name) { return GameObject.Find(name).GetComponent<Destructible>(); }

    [Fact]
    public void ExplosionButtonShowsForWaitingItemsDimsWhileDraggingAndSetsThemOff()
    {
        Player player = Level();
        // A weight goes off as soon as it lands, so on its own it brings no ExplosionButton, while
        // a waiting dynamite does.
        Place(player, "weight", "300 300");
        Assert.DoesNotContain("ExplosionButton", player.Screen());
        Place(player, "dynamite", "700 216");
        Assert.Contains("buttons: Pause, ExplosionButton", player.Screen());
        // While an item is held, the button leaves the button list and its image drops to alpha
        // 0.5.
        player.Run("press firebomb");
        Assert.Contains("buttons: Pause\n", player.Run("drag 600 300"));
        Assert.Equal(0.5f, GameObject.Find("ExplosionButton").GetComponent<Image>().color.a);
        player.Run("release");
        // The released FireBomb joins the waiting dynamite. One click sets off both, and the
        // button goes away.
        string screen = player.Run("click ExplosionButton");
        Assert.Contains("Dynamite(set off)", screen);
        Assert.Contains("FireBomb(set off)", screen);
        Assert.Contains("buttons: Pause\n", screen);
    }

    [Fact]
    public void DynamiteBurnsItsFuseThenBreaksWhatIsInRangeShakesAndSounds()
    {
        Player player = Level();
        Place(player, "dynamite", "460 216");
        player.Run("click ExplosionButton");
        DynamiteBehaviour dynamite = Item<DynamiteBehaviour>();
        // The fuse child lights first. The dynamite is still waiting at 1.7 seconds and has
        // exploded by 2.3 seconds: it is deactivated, the camera is moved, and Block1 is missing
        // from the world list.
        Assert.True(dynamite.transform.Find("FireWick(Clone)").gameObject.activeSelf);
        Assert.Contains("Dynamite(set off)", player.Run("wait 1.7"));
        Vector3 camera = Camera.main.transform.position;
        string screen = player.Run("wait 0.6");
        Assert.Contains("explosion", screen);
        Assert.False(dynamite.gameObject.activeSelf);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.Matches(@"world: Block2 \S+, Block3 \S+, Brick1 \S+, Brick2 \S+, Brick3 \S+\n", screen);
    }

    [Fact]
    public void BlastFallsOffWithDistanceLosesEachBlockersResistanceStopsAtGroundAndPushes()
    {
        Player player = Level();
        Destructible near = Block("Block1"), middle = Block("Block2"), behind = Block("Block3");
        // Two copies of Block1 are added: open stands far out along the same row, and under lies
        // below the ground.
        Destructible open = Object.Instantiate(near), under = Object.Instantiate(near);
        // Block1, Block2 and Block3 line up on y -2 at increasing x, so Block3 has the other two
        // between it and the blast.
        near.transform.position = new Vector3(-1.3f, -2f);
        middle.transform.position = new Vector3(-0.2f, -2f);
        behind.transform.position = new Vector3(1.95f, -2f);
        open.transform.position = new Vector3(-6.95f, -2f);
        under.transform.position = new Vector3(-2.5f, -4.5f);
        // A disabled spare collider is listed on Block3 and must still be disabled after the
        // blast.
        BoxCollider2D spare = behind.gameObject.AddComponent<BoxCollider2D>();
        spare.enabled = false;
        behind.colliders2D = new Collider2D[] { behind.collider2D, spare };
        // The cart is a body whose kinematic child carries the collider. The blast must still push
        // the body upward.
        Rigidbody2D cart = EngineHost.Place(() =>
        {
            GameObject body = new GameObject("Cart", typeof(Rigidbody2D));
            body.transform.position = new Vector3(-2.5f, 0.5f);
            GameObject wheel = new GameObject("Wheel", typeof(Rigidbody2D), typeof(BoxCollider2D));
            wheel.transform.SetParent(body.transform, false);
            wheel.GetComponent<Rigidbody2D>().isKinematic = true;
            return body;
        }).GetComponent<Rigidbody2D>();
        Place(player, "dynamite", "460 216");
        player.Run("click ExplosionButton");
        player.Run("wait 2.3");
        Assert.True(near.IsBroked && middle.IsBroked && open.IsBroked);
        Assert.False(behind.IsBroked);
        Assert.False(spare.enabled);
        Assert.True(cart.velocity.y > 0f);
        // Block3 is damaged but standing, while under keeps its full 10 and, not held, falls
        // lower.
        Assert.InRange(behind.currentResistance, 1f, 9f);
        Assert.Equal(10f, under.currentResistance);
        Assert.True(under.transform.position.y < -4.6f);
    }

    [Fact]
    public void FireBombSetsFireablesInRangeAlight()
    {
        Player player = Level();
        InventorySlot[] slots = Object.FindObjectsOfType<InventorySlot>();
        GameObject firebomb = System.Array.Find(slots, s => s.ItemPrefab.name == "FireBomb").ItemPrefab, dynamite = System.Array.Find(slots, s => s.ItemPrefab.name == "Dynamite").ItemPrefab;
        Place(player, "firebomb", "600 300");
        player.Run("click ExplosionButton");
        FireBombBehaviour bomb = Item<FireBombBehaviour>();
        // Frames run until the bomb deactivates, capped at 200 steps.
        for (int i = 0; i < 200 && bomb.gameObject.activeSelf; i++) EngineHost.Frame(Player.Step);
        Assert.True(Block("Block1").GetComponent<FireableDestructible>().IsOnFire());
        Assert.False(Block("Block2").GetComponent<FireableDestructible>().IsOnFire());
        Assert.Contains("fire-explosion", player.Screen());

        // Items set alight by a blast burn and go; taken from the pool again they are not on fire.
        Inventory.AddItems(firebomb, 2);
        // A bomb set off at 600 300 lights the FireBomb and the dynamite placed beside it within 2
        // seconds.
        Place(player, "firebomb", "600 300");
        player.Run("click ExplosionButton");
        FireBombBehaviour first = Item<FireBombBehaviour>();
        Place(player, "firebomb", "560 216");
        Place(player, "dynamite", "640 216");
        FireBombBehaviour lit = System.Array.Find(Object.FindObjectsOfType<FireBombBehaviour>(), b => b != first);
        DynamiteBehaviour burning = Item<DynamiteBehaviour>();
        player.Run("wait 2");
        Assert.True(lit.IsOnFire() && burning.IsOnFire());
        player.Run("wait 3");
        // Three seconds later the burnt items are gone and the stock is refilled for the check
        // below.
        Inventory.AddItems(firebomb, 2);
        Inventory.AddItems(dynamite, 1);
        Place(player, "firebomb", "600 300");
        Place(player, "firebomb", "560 216");
        Place(player, "dynamite", "640 216");
        Assert.DoesNotContain(Object.FindObjectsOfType<FireBombBehaviour>(), b => b.IsOnFire());
        Assert.False(Item<DynamiteBehaviour>().IsOnFire());
    }

    [Fact]
    public void ClampBombBreaksOnlyWhatItHoldsAfterItsChainDelay()
    {
        Player player = Level();
        Destructible block1 = Block("Block1");
        GameObject prefab = System.Array.Find(Object.FindObjectsOfType<InventorySlot>(), s => s.ItemPrefab.name == "ClampBomb").ItemPrefab;
        Place(player, "clampbomb", "Block1");
        // Clicking sets the clamp bomb off, but Block1 holds until 0.2 seconds have passed. Then
        // it breaks, and only Block1 leaves the world list.
        player.Run("click ExplosionButton");
        Assert.False(block1.IsBroked);
        string screen = player.Run("wait 0.2");
        Assert.True(block1.IsBroked);
        Assert.Contains("clamp-explosion", screen);
        Assert.Matches(@"world: Block2 \S+, Block3 \S+, Brick1 \S+, Brick2 \S+, Brick3 \S+\n", screen);

        // Its block broken by something else, a bomb leaves it and still goes off; the next from stock drops as usual.
        Inventory.AddItems(prefab, 2);
        Place(player, "clampbomb", "Block3");
        ClampBombBehaviour bomb = Item<ClampBombBehaviour>();
        bomb.transform.parent.GetComponent<Destructible>().Broke();
        // The bomb leaves its broken parent while staying active, explodes within 0.2 seconds,
        // then deactivates.
        Assert.True(bomb.gameObject.activeInHierarchy && bomb.transform.parent == null);
        Assert.Contains("clamp-explosion", player.Run("wait 0.2"));
        Assert.False(bomb.gameObject.activeSelf);
        player.Run("wait 1");
        Place(player, "clampbomb", "Block3");
        Assert.True(Item<ClampBombBehaviour>().DragItemBehaviour.IsDrop);
    }

    [Fact]
    public void DropBombPressedByAnImpactBreaksAtOnceAndExplodesShortlyAfter()
    {
        Player player = Level();
        Destructible block1 = Block("Block1"), block2 = Block("Block2");
        Place(player, "dropbomb", "604 300");
        DropBombBehaviour bomb = Item<DropBombBehaviour>();
        // The bomb is moved near Block1 and thrown down at 3 units per second. Within 0.06
        // seconds, the impact breaks its own Destructible while the bomb stays active. By 0.26
        // seconds it has exploded, breaking Block1 but not Block2.
        bomb.transform.position = new Vector3(-0.5f, -1.8f);
        bomb.GetComponent<Rigidbody2D>().velocity = Vector2.down * 3f;
        player.Run("wait 0.06");
        Assert.True(bomb.GetComponent<Destructible>().IsBroked);
        Assert.True(bomb.gameObject.activeSelf);
        string screen = player.Run("wait 0.2");
        Assert.False(bomb.gameObject.activeSelf);
        Assert.Contains("explosion", screen);
        Assert.True(block1.IsBroked);
        Assert.False(block2.IsBroked);
    }

    [Fact]
    public void MineButtonPressedByAHardEnoughHitBreaksTheMineAfterItsTimer()
    {
        Player player = Level();
        Destructible block = Block("Block3");
        // The mine is built by hand: a Destructible sharing Block3's material, with a jointed
        // button 0.25 above it, wired in by SetField, on a 1-second timer.
        Destructible mine = EngineHost.Place(() =>
        {
            GameObject body = new GameObject("Mine", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Destructible), typeof(MineBehaviour));
            body.transform.position = new Vector3(-4f, -2.3f);
            body.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
            GameObject button = new GameObject("Button", typeof(BoxCollider2D), typeof(FixedJoint2D), typeof(ButtonBehaviour));
            button.transform.SetParent(body.transform, false);
            button.transform.localPosition = new Vector3(0f, 0.25f);
            button.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
            Destructible destructible = body.GetComponent<Destructible>();
            destructible.materialProperties = block.materialProperties;
            destructible.IsBreakable = true;
            destructible.colliders2D = new Collider2D[] { body.GetComponent<BoxCollider2D>() };
            EngineHost.SetField(body.GetComponent<MineBehaviour>(), "button", button.GetComponent<ButtonBehaviour>());
            body.GetComponent<MineBehaviour>().Timer = 1f;
            return body;
        }).GetComponent<Destructible>();
        int presses = 0;
        mine.GetComponentInChildren<ButtonBehaviour>().onPressedEvent += () => presses++;
        // Block3 hits the button at 0.5 units per second, too softly to press it, and nothing
        // breaks in 2 seconds.
        Rigidbody2D falling = block.GetComponent<Rigidbody2D>();
        block.transform.position = new Vector3(-4f, -1.4f);
        falling.velocity = Vector2.down * 0.5f;
        player.Run("wait 2");
        Assert.False(mine.IsBroked);

        // Two hits at 3 units per second, 0.3 seconds apart, add up to one press. With the
        // 1-second timer, the mine is whole 0.6 seconds after the first hit and broken by 1.2
        // seconds.
        block.transform.position = new Vector3(-4f, -1.4f);
        falling.velocity = Vector2.down * 3f;
        player.Run("wait 0.3");
        block.transform.position = new Vector3(-4f, -1.4f);
        falling.velocity = Vector2.down * 3f;
        player.Run("wait 0.3");
        Assert.False(mine.IsBroked);
        Assert.Equal(1, presses);
        player.Run("wait 0.6");
        Assert.True(mine.IsBroked);
    }

    [Fact]
    public void PurpleOrbStopsDamagesAroundItClearsItsCentreAndVanishesAfterItsDuration()
    {
        Player player = Level();
        Destructible block1 = Block("Block1"), block3 = Block("Block3");
        Place(player, "dynamite", "676 216");
        Place(player, "purpleorb", "720 216");
        PurpleOrbBehaviour orb = Item<PurpleOrbBehaviour>();
        DynamiteBehaviour dynamite = Item<DynamiteBehaviour>();
        Rigidbody2D body = orb.GetComponent<Rigidbody2D>();
        // Setting the orb off makes its body kinematic and clears the upward velocity given here.
        body.velocity = Vector2.up;
        Assert.Contains("PurpleOrb(set off)", player.Run("click ExplosionButton"));
        Assert.True(body.isKinematic);
        Assert.Equal(Vector2.zero, body.velocity);
        player.Run("wait 0.5");
        // Half a second later the dynamite is gone, and Block1 is damaged but standing.
        Assert.False(dynamite.gameObject.activeSelf);
        Assert.InRange(block1.currentResistance, 1f, 9f);
        // A slow frame, nearly a tick long, still deals one tick of 2.
        float before = block1.currentResistance;
        EngineHost.Frame(0.19f);
        Assert.InRange(before - block1.currentResistance, 1f, 2f);
        // A firebomb then finishes Block1 while Block3 survives. The orb is active 0.6 seconds
        // later, gone 2 seconds after that, and draggable again.
        Place(player, "firebomb", "600 300");
        player.Run("click ExplosionButton");
        player.Run("wait 0.6");
        Assert.True(block1.IsBroked);
        Assert.False(block3.IsBroked);
        Assert.True(orb.gameObject.activeSelf);
        player.Run("wait 2");
        Assert.False(orb.gameObject.activeSelf);
        Assert.True(orb.DragItemBehaviour.IsDraggable);
    }

    [Fact]
    public void WeightCountsAsActiveForFiveSecondsAndCannotBeDraggedAgain()
    {
        Player player = Level();
        Place(player, "weight", "856 300");
        WeightBehaviour weight = Item<WeightBehaviour>();
        Assert.Contains("Weight(set off)", player.Screen());
        // Pressing the weight's own screen point starts no drag once it has dropped.
        Vector3 at = Camera.main.WorldToScreenPoint(weight.transform.position);
        player.Run("press " + (int)at.x + " " + (int)at.y);
        Assert.Null(DragItemBehaviour.CurrentDrag);
        player.Run("release");
        // The weight stays in ActivableInScene at 4.5 seconds and has left it by 5 seconds.
        player.Run("wait 4.5");
        Assert.Contains(weight, BaseItemBehaviour.ActivableInScene);
        player.Run("wait 0.5");
        Assert.DoesNotContain(weight, BaseItemBehaviour.ActivableInScene);
    }

    [Fact]
    public void AdditionalExplosionsFireAfterTheirDelayOnceTheListedDestructiblesHaveBroken()
    {
        Player player = Level();
        Destructible block1 = Block("Block1"), block2 = Block("Block2"), block3 = Block("Block3"), brick2 = Block("Brick2");
        // The manager waits for two of its listed blocks, Block1 and Block3, to break. Its one
        // explosion sits at Block2 with damage 50, range 0.9 and a 0.5-second delay.
        EngineHost.Place(() =>
        {
            GameObject manager = new GameObject("Extra", typeof(AdditionalExplosionManager));
            TriggerDestructible trigger = new TriggerDestructible();
            EngineHost.SetField(trigger, "triggerDestrcutibles", new List<Destructible> { block1, block3 });
            EngineHost.SetField(trigger, "minimuCount", 2u);
            EngineHost.SetField(manager.GetComponent<AdditionalExplosionManager>(), "triggerDestructible", trigger);
            GameObject blast = new GameObject("Blast", typeof(AdditionalExplosion));
            blast.transform.SetParent(manager.transform);
            blast.transform.position = block2.transform.position;
            PhysicDamageRadius damage = new PhysicDamageRadius();
            EngineHost.SetField(damage, "damage", 50f);
            EngineHost.SetField(damage, "range", 0.9f);
            AdditionalExplosion explosion = blast.GetComponent<AdditionalExplosion>();
            EngineHost.SetField(explosion, "physicDamageRadius", damage);
            EngineHost.SetField(explosion, "shockWave", new ShockWave());
            EngineHost.SetField(explosion, "explosionEffect", Resources.Load<GameObject>("FireEffect"));
            EngineHost.SetField(explosion, "delay", 0.5f);
            return manager;
        });
        player.Run("wait 0.1");
        // One break is not enough, and a second later Block2 still stands.
        block1.Broke();
        player.Run("wait 1");
        Assert.False(block2.IsBroked);
        // After Block3 breaks, Block2 stands at 0.4 seconds and is broken by 0.6 seconds, so the
        // delay counts from the second break. Brick2 is left standing.
        block3.Broke();
        player.Run("wait 0.4");
        Assert.False(block2.IsBroked);
        player.Run("wait 0.2");
        Assert.True(block2.IsBroked);
        Assert.False(brick2.IsBroked);
    }
}

/*
 * Exercises dragging items from the inventory into level 1. It sends press, drag and release
 * commands through a Player and reads the screen text each command returns, and it also calls the
 * drag components directly. Each test starts from Level, which restarts the host. Checks cover the
 * screen text, the static CurrentDrag, the inventory count and the highlight state. ItemTests
 * imports the Level, Item and Place helpers statically.
 */
using Anima2D;
using Play;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class DragTests
{
    /// <summary>
    /// Host.Level starts the game on a fresh data folder, clicks level 1 and waits one second, so
    /// every caller begins on a stocked level.
    /// </summary>
    internal static Player Level() { return Host.Level(); }

    /// <summary>
    /// FindObjectOfType returns one live component of T, or null when none is found. Tests use it
    /// while only one item of each kind is in the scene, or to assert that an item is gone.
    /// </summary>
    internal static T Item<T>() where T : Component { return Object.FindObjectOfType<T>(); }

    /// <summary>
    /// The press target may be an item name or screen coordinates, and the drag target a point or
    /// an object name. The release makes the drop attempt. The command outputs are discarded, so
    /// callers read the screen afterwards.
    /// </summary>
    internal static void Place(Player player, string item, string at)
    {
        player.Run("press " + item);
        player.Run("drag " + at);
        player.Run("release");
    }

    [Fact]
    public void InventoryStocksStarterItemsAndASlotPressTakesOneOut()
    {
        Player player = Level();
        // Level 1 stocks six item types, one of each, laid out 150 pixels apart along y 50.
        Assert.Contains("inventory: Dynamite x1 (75,50), FireBomb x1 (225,50), ClampBomb x1 (375,50), DropBomb x1 (525,50), PurpleOrb x1 (675,50), Weight x1 (825,50)", player.Screen());
        // The point 80 60 lies inside the Dynamite slot at 75 50. The slot's count drops to zero,
        // and a Dynamite appears under the pointer as the current drag.
        string screen = player.Run("press 80 60");
        Assert.Contains("Dynamite x0 (75,50)", screen);
        Assert.Contains("Dynamite (80,60)", screen);
        Assert.Same(Item<DynamiteBehaviour>().DragItemBehaviour, DragItemBehaviour.CurrentDrag);
        int total = Inventory.ItemCount;
        // Pressing an emptied slot during a drag must neither take another item nor replace the
        // current drag, so the total and CurrentDrag are compared before and after.
        System.Array.Find(Inventory.Instance.GetComponentsInChildren<InventorySlot>(), s => s.CountItem == 0).OnPointerDown(new PointerEventData { position = new Vector2(80f, 60f) });
        Assert.Equal(total, Inventory.ItemCount);
        Assert.Same(Item<DynamiteBehaviour>().DragItemBehaviour, DragItemBehaviour.CurrentDrag);
        // Dropping the dynamite removes its empty slot, so FireBomb moves up to the first position
        // at 75 50.
        player.Run("drag 700 216");
        Assert.Contains("inventory: FireBomb x1 (75,50)", player.Run("release"));
    }

    [Fact]
    public void DraggedItemFollowsTheTouchAndDropsWhereItsRuleAllows()
    {
        Player player = Level();
        player.Run("press dynamite");
        // A free drop: the item tracks the touch to 700 216 and stays there after release, with no
        // failure panel, and is marked as dropped.
        Assert.Contains("Dynamite (700,216)", player.Run("drag 700 216"));
        string screen = player.Run("release");
        Assert.Contains("Dynamite (700,216)", screen);
        Assert.DoesNotContain("ItemDropFail", screen);
        Assert.True(Item<DynamiteBehaviour>().DragItemBehaviour.IsDrop);

        // The FireBomb's drop rule rejects Block2, so the failure panel shows and the bomb returns
        // to stock, still at x1.
        player.Run("press firebomb");
        player.Run("drag Block2");
        screen = player.Run("release");
        Assert.Contains("panels: ItemDropFail", screen);
        Assert.Contains("FireBomb x1", screen);

        player.Run("wait 1");
        player.Run("press firebomb");
        player.Run("drag 600 300");
        // Dragging back over the inventory at 300 50 hides the sprite. Releasing there returns the
        // item to stock without a failure panel, and the instance is gone, so Item finds none.
        player.Run("drag 300 50");
        Assert.False(Item<FireBombBehaviour>().GetComponent<SpriteRenderer>().enabled);
        screen = player.Run("release");
        Assert.Contains("FireBomb x1", screen);
        Assert.DoesNotContain("ItemDropFail", screen);
        Assert.Null(Item<FireBombBehaviour>());
    }

    [Fact]
    public void PlacedItemKeepsItsGrabOffsetFollowsAMouseTooAndNoneDropsAnywhereOutsideTheInventory()
    {
        Player player = Level();
        Place(player, "dynamite", "700 216");
        DragItemBehaviour dynamite = Item<DynamiteBehaviour>().DragItemBehaviour;
        // The press lands 24 pixels off the dropped item (700 240 against 700 216), and the drag
        // keeps that offset between pointer and item.
        player.Run("press 700 240");
        // After SetTouches, a direct OnDrag at 500 340 acts as mouse input. The target it sets
        // must equal the one the touch drag to the same point gives.
        EngineHost.SetTouches();
        dynamite.OnDrag(new PointerEventData { position = new Vector2(500f, 340f) });
        Vector2 target = dynamite.TargetWorldPosition;
        player.Run("drag 500 340");
        Assert.Equal(target, dynamite.TargetWorldPosition);
        // Keeping the 24-pixel offset, the drag to 500 340 leaves the dynamite at 500 316.
        Assert.Contains("Dynamite (500,316)", player.Run("release"));

        // With the rule at NONE, the item may land anywhere outside the inventory. Dragged onto
        // Block3, it rests at 928 216 without failing.
        dynamite.ConditionForDrop = DragItemBehaviour.PositionValideCondition.NONE;
        player.Run("press 500 316");
        player.Run("drag Block3");
        string screen = player.Run("release");
        Assert.DoesNotContain("ItemDropFail", screen);
        Assert.Contains("Dynamite (928,216)", screen);

        player.Run("press firebomb");
        // The rule can be changed on CurrentDrag while a fresh item is held, so a FireBomb can now
        // land on Block2, which rejected it under the default rule.
        DragItemBehaviour.CurrentDrag.ConditionForDrop = DragItemBehaviour.PositionValideCondition.NONE;
        player.Run("drag Block2");
        Assert.DoesNotContain("ItemDropFail", player.Run("release"));
    }

    [Fact]
    public void ClampBombNeedsAFreeClampableDestructibleCloseByAndClampsOntoIt()
    {
        Player player = Level();
        player.Run("press clampbomb");
        // Brick1 gives nothing to clamp onto, so the highlight has no target and the release
        // fails.
        player.Run("drag Brick1");
        Assert.Null(HighlightUtil.Instance.MonoHighLight.Target);
        Assert.Contains("panels: ItemDropFail", player.Run("release"));

        GameObject block1 = GameObject.Find("Block1");
        player.Run("press clampbomb");
        // Near 813 216, Block1 becomes the highlight target and the highlight's first child is
        // shown while the bomb is held.
        player.Run("drag 813 216");
        Assert.Same(block1, HighlightUtil.Instance.MonoHighLight.Target);
        Assert.True(HighlightUtil.Instance.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("sounds: clamp", player.Run("release"));
        // A good drop parents the bomb to Block1 at the block's own position and clears the
        // highlight.
        ClampBombBehaviour bomb = Item<ClampBombBehaviour>();
        Assert.Same(block1.transform, bomb.transform.parent);
        Assert.Equal(block1.transform.position, bomb.transform.position);
        Assert.Null(HighlightUtil.Instance.MonoHighLight.Target);

        // Block1 already holds a bomb, so the restocked second bomb fails to drop there and stays
        // in stock at x1.
        Inventory.AddItems(bomb.gameObject, 1);
        player.Run("press clampbomb");
        player.Run("drag Block1");
        Assert.Contains("ClampBomb x1", player.Run("release"));
    }

    [Fact]
    public void SkyItemHoversAboveTheLevelOverItsLandingGhostThenFalls()
    {
        Player player = Level();
        player.Run("press weight");
        // A sky item does not follow the pointer down. Dragged to 856 300, it hovers near world 3
        // 15, while the ghost and the drag target mark a landing height of 1.5.
        player.Run("drag 856 300");
        WeightBehaviour weight = Item<WeightBehaviour>();
        Assert.Equal(3f, weight.transform.position.x, 1);
        Assert.Equal(15f, weight.transform.position.y, 1);
        FallingPreview preview = weight.GetComponent<FallingPreview>();
        Assert.True(preview.Ghost.gameObject.activeSelf && preview.LineRenderer.gameObject.activeSelf);
        Assert.Equal(1.5f, preview.Ghost.transform.position.y, 2);
        Assert.Equal(1.5f, weight.DragItemBehaviour.TargetWorldPosition.y, 2);

        // On release the ghost hides and the weight falls. It drops below 15 at more than 4 units
        // per second downward, and one second later it is over 2 units lower.
        player.Run("release");
        Assert.False(preview.Ghost.gameObject.activeSelf);
        float y = weight.transform.position.y;
        Assert.True(y < 15f && weight.GetComponent<Rigidbody2D>().velocity.y < -4f);
        player.Run("wait 1");
        Assert.True(weight.transform.position.y < y - 2f);
    }

    [Fact]
    public void DragFadesWhatLiesNearAndShowsTheZoomPreviewOutsideTheInventory()
    {
        Player player = Level();
        SpriteRenderer bush = GameObject.Find("Bush").GetComponent<SpriteRenderer>();
        SpriteMeshInstance tree = GameObject.Find("Tree").GetComponent<SpriteMeshInstance>();
        Transform zoom = GameObject.Find("ZoomPreview").transform;
        player.Run("press dynamite");
        Assert.False(zoom.Find("Panel").gameObject.activeSelf);
        // At 280 252 the tree fades below alpha 0.6 while the bush stays opaque. At 424 216 the
        // bush fades too, and the zoom panel and camera turn on, centred on the item's x, with a
        // size between 2 and 4.
        player.Run("drag 280 252");
        Assert.True(tree.color.a < 0.6f);
        Assert.Equal(1f, bush.color.a);
        player.Run("drag 424 216");
        Assert.True(bush.color.a < 0.6f);
        Assert.True(zoom.Find("Panel").gameObject.activeSelf);
        Camera camera = zoom.Find("Camera").GetComponent<Camera>();
        Assert.True(camera.gameObject.activeSelf);
        Assert.Equal(Item<DynamiteBehaviour>().transform.position.x, camera.transform.position.x, 3);
        Assert.InRange(camera.orthographicSize, 2f, 4f);

        ZoomCameraController layouts = zoom.GetComponent<ZoomCameraController>();
        // Private layout fields are set so that the pointer entering the panel moves it toward
        // anchor 0.5 0.5 at speed 1 over one frame.
        EngineHost.SetField(layouts, "AnchorsMin_PosB", new Vector2(0.5f, 0.5f));
        EngineHost.SetField(layouts, "switchPositionSpeed", 1f);
        layouts.OnPointerEnter(null);
        EngineHost.Frame(Player.Step);
        // The panel hides over the inventory, and on return to the level its anchorMin is zero
        // again.
        player.Run("drag 300 50");
        Assert.False(zoom.Find("Panel").gameObject.activeSelf);
        player.Run("drag 424 216");
        Assert.Equal(Vector2.zero, zoom.GetComponent<RectTransform>().anchorMin);
        player.Run("release");
        player.Run("wait 1");
        // One second after release, both fades are undone to plain white.
        Assert.Equal(Color.white, bush.color);
        Assert.Equal(Color.white, tree.color);
    }
}

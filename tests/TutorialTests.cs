/*
 * Drives a two-step level tutorial with a scripted player and checks its effects on the game.
 * PlaceTutorial builds a drag step, a button step and a wait step, wires them together with
 * activation switches, and hands the drag step to EngineHost.Place. The first test plays the drag
 * and the button press, checks the PlayerPrefs key that is left behind, and checks that a retry
 * skips the tutorial. The second test checks that the success panel waits for the final step while
 * the button step's hand blinks.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using When = Tuto.WHEN;

public class TutorialTests
{
    /// <summary>
    /// Builds one switch: at the step's enable or disable, the target is set active or inactive.
    /// </summary>
    static Tuto.ChangeActivation Switch(When when, GameObject target, bool on) { return new Tuto.ChangeActivation { WHEN = when, gameObject = target, activation = on }; }

    /// <summary>
    /// The fields are set by name through EngineHost.SetField, and each step is marked OnlyOnce.
    /// </summary>
    static void Step(GameObject step, bool final, params Tuto.ChangeActivation[] actions)
    {
        EngineHost.SetField(step.GetComponent<Tuto>(), "Actions", actions);
        EngineHost.SetField(step.GetComponent<Tuto>(), "OnlyOnce", true);
        EngineHost.SetField(step.GetComponent<Tuto>(), "IsFinal", final);
    }

    /// <summary>
    /// First throws if no slot holds a prefab with that name.
    /// </summary>
    static InventorySlot Slot(string item) { return Object.FindObjectsOfType<InventorySlot>().First(s => s.ItemPrefab.name == item); }

    /// <summary>Drag the dynamite onto the target (pause hidden), press the button (final step), wait for the explosion.</summary>
    static GameObject[] PlaceTutorial(GameObject pause)
    {
        GameObject dynamite = Slot("Dynamite").ItemPrefab, drag = null, touch = null, wait = null;
        Button button = GameObject.Find("ExplosionButton").GetComponent<Button>();
        // Place receives only the drag step; touch and wait leave the lambda through the captured
        // locals.
        EngineHost.Place(() =>
        {
            // The wait and button steps start inactive and run only when a switch turns them on.
            wait = new GameObject("WaitExplosion", typeof(WaitExplosion));
            wait.SetActive(false);
            touch = new GameObject("TouchStep", typeof(Tuto), typeof(TouchButtonInstruction));
            touch.SetActive(false);
            touch.GetComponent<TouchButtonInstruction>().Button = button;
            // Disabling the final button step starts the wait step and shows the pause control
            // again.
            Step(touch, true, Switch(When.OnDisable, wait, true), Switch(When.OnDisable, pause, true));
            drag = new GameObject("DragStep", typeof(Tuto), typeof(DragItemInstruction));
            DragItemInstruction instruction = drag.GetComponent<DragItemInstruction>();
            instruction.Item = dynamite;
            instruction.TargetPosition = new GameObject("Target");
            instruction.TargetPosition.transform.position = new Vector3(1f, -2f);
            // Enabling the drag step hides the pause control, and disabling it starts the button
            // step.
            Step(drag, false, Switch(When.OnEnable, pause, false), Switch(When.OnDisable, touch, true));
            return drag;
        });
        // Both tests index the steps in this order: drag, button, wait.
        return new[] { drag, touch, wait };
    }

    [Fact]
    public void ALevelTutorialGuidesTheFirstDropAndTheButtonOnlyOnce()
    {
        Player player = Host.Play();
        player.Run("click level 1");
        player.Run("wait 1");
        GameObject pause = GameObject.Find("Pause");
        // Puts the slot at a known screen point, so the hand's starting position can be asserted.
        Slot("Dynamite").transform.position = new Vector3(75f, 50f);
        GameObject[] steps = PlaceTutorial(pause);
        Assert.True(Tuto.HasActive);
        Assert.False(pause.activeSelf);

        // The hand presses on the slot, slides to the target's screen point, lets go and starts again.
        List<string> hand = new List<string>();
        // 240 frames give the hand time to finish at least one full press, slide and release.
        for (int i = 0; i < 240; i++)
        {
            EngineHost.Frame(Player.Step);
            GameObject touch = GameObject.Find("TouchPrefab(Clone)");
            if (touch != null) hand.Add(touch.GetComponent<Image>().sprite.name + (Vector2)touch.transform.position);
        }
        // Distinct keeps first-seen order, and the filter drops the positions along the slide.
        // That leaves the press at the slot, the slide start, the arrival at the target's screen
        // point and the release there.
        Assert.Equal(new[] { "Hand(75.00, 50.00)", "HandTouch(75.00, 50.00)", "HandTouch(712.00, 216.00)", "Hand(712.00, 216.00)" },
            hand.Distinct().Where(h => h.EndsWith("(75.00, 50.00)") || h.EndsWith("(712.00, 216.00)")));
        // A later hand at the slot, after the release at the target, shows the loop restarting.
        Assert.True(hand.LastIndexOf("Hand(75.00, 50.00)") > hand.IndexOf("Hand(712.00, 216.00)"));

        // Another item goes back; a drop beside the target is refused.
        Assert.Contains("FireBomb x1", player.Run("press firebomb"));
        player.Run("release");
        player.Run("press dynamite");
        // (500, 400) is far from the target at (712, 216), so the drop fails and the drag step
        // stays on.
        player.Run("drag 500 400");
        string screen = player.Run("release");
        Assert.Contains("panels: ItemDropFail", screen);
        Assert.Contains("Dynamite x1", screen);
        Assert.True(steps[0].activeSelf);
        player.Run("press dynamite");
        // (700, 216) is near enough to the target to be accepted.
        player.Run("drag 700 216");
        Assert.Contains("Dynamite (700,216)", player.Run("release"));
        Assert.False(steps[0].activeSelf);
        Assert.True(steps[1].activeSelf);

        player.Run("click ExplosionButton");
        // Unity's == reports a destroyed object as null, so the step has destroyed itself.
        Assert.True(steps[1] == null);
        Assert.False(Tuto.HasActive);
        Assert.True(PlayerPrefs.HasKey("TUTO_Level_W01_S01"));
        Assert.True(pause.activeSelf);
        Assert.True(steps[2].activeSelf);
        player.Run("wait 3");
        Assert.False(steps[2].activeSelf);
        Assert.Contains("panels: SuccessPanel", player.Run("wait 15"));

        // Played again, the level skips its tutorial.
        player.Run("click Retry");
        player.Run("wait 1");
        // On a replay, the tutorial is rebuilt but its first step never becomes active.
        steps = PlaceTutorial(GameObject.Find("Pause"));
        Assert.False(steps[0].activeSelf);
        Assert.False(Tuto.HasActive);
    }

    [Fact]
    public void TheMissionsWaitForTheFinalStepWhileTheButtonStepBlinksAtItsButton()
    {
        Player player = Host.Play();
        PlayerPrefs.SetString("TUTO_Level_W01_S02", "");
        player.Run("click level 1");
        player.Run("wait 1");
        GameObject[] steps = PlaceTutorial(GameObject.Find("Pause"));
        Assert.True(Tuto.HasActive);
        // All blocks are broken, yet no panel appears while the tutorial is active.
        foreach (Destructible block in Destructible.DefaultInGame.ToArray()) block.Broke();
        Assert.DoesNotContain("panels:", player.Run("wait 8"));

        // Turning the drag step off starts the button step through its switch.
        steps[0].SetActive(false);
        TouchButtonInstruction instruction = steps[1].GetComponent<TouchButtonInstruction>();
        Image hand = EngineHost.GetField<Image>(instruction, "image");
        Assert.Equal(new Vector3(-50f, 50f), hand.transform.localPosition);
        // The sprite alternates: Hand after 0.3 s, HandTouch after 0.6 s, and Hand again after 1.1
        // s.
        player.Run("wait 0.3");
        Assert.Equal("Hand", hand.sprite.name);
        player.Run("wait 0.3");
        Assert.Equal("HandTouch", hand.sprite.name);
        player.Run("wait 0.5");
        Assert.Equal("Hand", hand.sprite.name);
        Assert.Contains("FireBomb x1", player.Run("press firebomb"));
        Assert.DoesNotContain("panels:", player.Run("release"));

        // Disabling the final step hides the hand and lets the success panel appear.
        steps[1].SetActive(false);
        Assert.False(hand.gameObject.activeSelf);
        Assert.Contains("panels: SuccessPanel", player.Run("wait 8"));
    }
}

/*
 * Checks camera and screen behaviour: level camera pan, pinch zoom, shake and pause hold, the menu
 * camera slide with a parallax layer, loading progress and score toasts, UI values scaled against
 * reference rects, and animator helpers. Pinch sends ten frames of two touches centred on (640,
 * 360). The first frame uses the starting finger distance and the other nine use the end distance,
 * then the fingers lift. Ui builds a sized RectTransform child and returns the requested
 * component, adding it only when the object lacks one.
 */
using System.Collections.Generic;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests
{
    static Player Level() { return Host.Level(); }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, actual.ToString()); }

    static void Pinch(float from, float to)
    {
        for (int i = 0; i < 10; i++)
        {
            float d = i == 0 ? from : to;
            // With d = 200 the fingers sit at x 540 and x 740. Only the second touch sets fingerId
            // 1, so the first keeps the default 0.
            EngineHost.SetTouches(new Touch { position = new Vector2(640f - d / 2f, 360f) }, new Touch { fingerId = 1, position = new Vector2(640f + d / 2f, 360f) });
            EngineHost.Frame(Player.Step);
        }
        EngineHost.SetTouches();
    }

    [Fact]
    public void TheLevelCameraPansAndZoomsWithinTheLevelAndHoldsStillOnPause()
    {
        Player player = Level();
        Camera camera = Camera.main;
        player.Run("press 640 360");
        // The first 100-pixel drag brings Block1 to x 684. Dragging a further 540 pixels moves it
        // only to x 560, so the pan stops at the level's edge.
        Assert.Contains("Block1 (684,216)", player.Run("drag 540 360"));
        Assert.Contains("Block1 (560,216)", player.Run("drag 0 360"));
        player.Run("release");
        Pinch(200f, 400f);
        // Spreading the fingers from 200 to 400 pixels zooms in to size 3. Pinching down to 50
        // zooms out only to 6.75 and leaves the camera at (0, 0.75), so both size and position are
        // limited.
        Assert.Equal(3f, camera.orthographicSize);
        Pinch(400f, 50f);
        Assert.Equal(6.75f, camera.orthographicSize);
        Near(new Vector3(0f, 0.75f, -10f), camera.transform.position);
        // Once paused, a drag and a pinch must change neither position nor size.
        player.Run("click Pause");
        Vector3 held = camera.transform.position;
        player.Run("press 640 360");
        player.Run("drag 540 300");
        player.Run("release");
        Pinch(400f, 200f);
        Assert.Equal(held, camera.transform.position);
        Assert.Equal(6.75f, camera.orthographicSize);
    }

    [Fact]
    public void AnExplosionShakesTheCameraWhichSettlesBackAndTheSuccessPanelHoldsIt()
    {
        Player player = Level();
        player.Run("press dynamite");
        player.Run("drag 700 216");
        player.Run("release");
        // The dynamite is placed and detonated, and the next 200 frames record the camera's
        // largest distance from its rest position.
        player.Run("click ExplosionButton");
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.position;
        float shake = 0f;
        for (int i = 0; i < 200; i++)
        {
            EngineHost.Frame(Player.Step);
            shake = Mathf.Max(shake, Vector3.Distance(rest, camera.position));
        }
        // The shake has to exceed 0.05 units yet end within 1e-4 of rest.
        Assert.True(shake > 0.05f);
        Near(rest, camera.position);
        Assert.Contains("panels: SuccessPanel", player.Run("wait 15"));
        player.Run("press 640 360");
        player.Run("drag 540 360");
        player.Run("release");
        Near(rest, camera.position);
    }

    [Fact]
    public void TheMenuCameraSlidesSideToSideWithAParallaxLayerClampedInHeight()
    {
        Host.Start();
        GameObject camera = EngineHost.Place(() => new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
        camera.transform.position = new Vector3(0f, 1f, -10f);
        MoveCameraPosition slide = EngineHost.Place(() => new GameObject("Slide", typeof(MoveCameraPosition))).GetComponent<MoveCameraPosition>();
        slide.speed = 2f;
        ParallaxLayer layer = EngineHost.Place(() => new GameObject("Hills", typeof(ParallaxLayer))).GetComponent<ParallaxLayer>();
        layer.speedX = layer.speedY = 0.5f;
        layer.ClampY = true;
        layer.MaxY = 1f;
        // At speed 2 the camera slides from x 0 to x 10 in two seconds, and with no ParallaxOption
        // on the camera the layer stays at the origin.
        slide.MoveToPositionRight();
        EngineHost.Run(2f);
        Near(new Vector3(10f, 1f, -10f), camera.transform.position);
        Near(Vector3.zero, layer.transform.localPosition);

        // The following checks depend on ParallaxOption being added and the layer then being
        // re-enabled.
        camera.AddComponent<ParallaxOption>();
        layer.enabled = false;
        layer.enabled = true;
        EngineHost.Frame(Player.Step);
        slide.MoveToPositionLeft();
        EngineHost.Run(2f);
        Near(new Vector3(-10f, 1f, -10f), camera.transform.position);
        // The camera moved from x 10 to x -10, and half of that 20-unit move puts the layer at x
        // -10. The camera's y did not change, so the layer's y stays 0.
        Near(new Vector3(-10f, 0f), layer.transform.localPosition);
        camera.transform.position = new Vector3(-10f, 7f, -10f);
        EngineHost.Frame(Player.Step);
        // A 6-unit camera rise would move the layer up 3, but ClampY with MaxY 1 holds it at 1. A
        // 1-unit rise gives 0.5, which is under the limit.
        Near(new Vector3(-10f, 1f), layer.transform.localPosition);
        camera.transform.position = new Vector3(-10f, 2f, -10f);
        EngineHost.Frame(Player.Step);
        Near(new Vector3(-10f, 0.5f), layer.transform.localPosition);
    }

    [Fact]
    public void TheMenuShowsItsVersionALoadItsProgressAndBrokenBlocksTheirScore()
    {
        Player player = Host.Play();
        Assert.Contains("Version \"V1.0\"", player.Screen());
        player.Run("click level 1");
        LoadingPanel loading = LoadingPanel.Instance;
        // After 0.04 s the loading panel shows half progress in both its text and its slider.
        EngineHost.Run(0.04f);
        Assert.Equal("50%", loading.progressText.text);
        Assert.Equal(0.5f, loading.Slider.value);
        player.Run("wait 1");
        Image success = EngineHost.Place(() => new GameObject("Next", typeof(Image), typeof(Button), typeof(SuccessButton))).GetComponent<Image>();
        player.Run("wait 0.1");
        // The SuccessButton image stays hidden until the blocks below are broken.
        Assert.False(success.enabled);
        GameObject.Find("Block1").GetComponent<Destructible>().Broke();
        GameObject.Find("Block2").GetComponent<Destructible>().Broke();
        Toast toast = Object.FindObjectOfType<Toast>();
        TMP_Text points = toast.GetComponentInChildren<TMP_Text>();
        float y = toast.transform.position.y;
        player.Run("wait 1");
        // The toast for the two broken blocks shows 10 points. One second later it has risen more
        // than 50 units and faded to about half alpha, and it is hidden after 1.1 s more.
        Assert.Equal("10", points.text);
        Assert.True(toast.transform.position.y > y + 50f);
        Assert.InRange(points.color.a, 0.45f, 0.55f);
        Assert.True(success.enabled);
        player.Run("wait 1.1");
        Assert.False(toast.gameObject.activeSelf);
    }

    static T Ui<T>(string name, Transform parent, float width, float height) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    [Fact]
    public void GridCellsAndTextMarginsFollowTheirRects()
    {
        Host.Start();
        GridLayoutGroup grid = null;
        AutoGridLayout auto = null;
        TextMeshProUGUI text = null;
        EngineHost.Place(() =>
        {
            RectTransform canvas = Ui<RectTransform>("Canvas", null, 500f, 2000f);
            grid = Ui<GridLayoutGroup>("Grid", canvas, 0f, 0f);
            grid.spacing = new Vector2(10f, 20f);
            ScaleGridLayoutCellSize scale = grid.gameObject.AddComponent<ScaleGridLayoutCellSize>();
            scale.RectTransfomSizeReference = new Vector2(1000f, 2000f);
            scale.RectTransformReferenceName = "Canvas";
            text = Ui<TextMeshProUGUI>("Text", canvas, 0f, 0f);
            text.margin = new Vector4(10f, 20f, 30f, 40f);
            ScaleTextMeshProMargin margin = text.gameObject.AddComponent<ScaleTextMeshProMargin>();
            margin.Parent = canvas;
            margin.ReferenceRectSize = new Vector2(1000f, 1000f);
            auto = Ui<AutoGridLayout>("Auto", canvas, 300f, 200f);
            auto.spacing = new Vector2(10f, 10f);
            EngineHost.SetField(auto, "m_IsColumn", true);
            EngineHost.SetField(auto, "m_Column", 3);
            for (int i = 0; i < 5; i++) Ui<RectTransform>("Cell", auto.transform, 0f, 0f);
            return canvas.gameObject;
        });
        EngineHost.Run(0.04f);
        // The 500-wide canvas against the 1000-wide reference halves the x spacing from 10 to 5,
        // and y stays 20. The cells come out 50 by 50.
        Assert.Equal(new Vector2(50f, 50f), grid.cellSize);
        Assert.Equal(new Vector2(5f, 20f), grid.spacing);
        // On the 500 by 2000 canvas against a 1000 by 1000 reference, the left and right margins
        // double and the top and bottom margins halve.
        Assert.Equal(new Vector4(20f, 10f, 60f, 20f), text.margin);
        auto.CalculateLayoutInputHorizontal();
        // Three columns across 300 with spacing 10 give (300 − 2·10) / 3 = 280/3 per cell. Five
        // cells need two rows, so the height is (200 − 10) / 2 = 95.
        Assert.Equal(new Vector2(280f / 3f, 95f), auto.cellSize);
    }

    [Fact]
    public void AnimatorsGetTheMenuDisplayFlagARandomStateAndABlinkingColour()
    {
        Host.Play();
        Animator animator = EngineHost.Place(() => new GameObject("Panel", typeof(Animator), typeof(Text), typeof(DevelopmentBuildText))).GetComponent<Animator>();
        MenuUIManager menu = Object.FindObjectOfType<MenuUIManager>();
        menu.EnableIsDisplayInAnimator(animator);
        Assert.True(animator.GetBool("isDisplay"));
        menu.DisableIsDisplayInAnimator(animator);
        Assert.False(animator.GetBool("isDisplay"));
        RandomStateMecanim random = ScriptableObject.CreateInstance<RandomStateMecanim>();
        random.maxRandomState = 2;
        animator.behaviours.Add(random);
        HashSet<int> states = new HashSet<int>();
        for (int i = 0; i < 60; i++)
        {
            animator.Play("Idle");
            states.Add(animator.GetInteger("state"));
        }
        // With maxRandomState 2, sixty entries into Idle must produce three distinct values of the
        // state integer.
        Assert.Equal(3, states.Count);

        Text text = animator.GetComponent<Text>();
        // At one second of game time the blinking text is yellow, and half a second later it is
        // halfway between red and yellow.
        EngineHost.Run(1f - Time.time);
        Assert.Equal(Color.yellow.ToString(), text.color.ToString());
        EngineHost.Run(0.5f);
        Assert.Equal(Color.Lerp(Color.red, Color.yellow, 0.5f).ToString(), text.color.ToString());
    }
}

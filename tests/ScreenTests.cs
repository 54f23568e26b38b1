using System.Collections.Generic;
using System.Linq;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScreenTests
{
    static Player Level()
    {
        Player player = Host.Play();
        player.Run("click level 1");
        player.Run("wait 1");
        return player;
    }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, actual.ToString()); }

    static void Pinch(float from, float to)
    {
        foreach (float d in new[] { from, to, to, to, to, to, to, to, to, to })
        {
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
        Assert.Contains("Block1 (684,216)", player.Run("drag 540 360"));
        Assert.Contains("Block1 (560,216)", player.Run("drag 0 360"));
        player.Run("release");
        Pinch(200f, 400f);
        Assert.Equal(3f, camera.orthographicSize);
        Pinch(400f, 50f);
        Assert.Equal(6.75f, camera.orthographicSize);
        Near(new Vector3(0f, 0.75f, -10f), camera.transform.position);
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
        player.Run("click ExplosionButton");
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.position;
        float shake = 0f;
        for (int i = 0; i < 200; i++)
        {
            EngineHost.Frame(Player.Step);
            shake = Mathf.Max(shake, Vector3.Distance(rest, camera.position));
        }
        Assert.True(shake > 0.05f);
        Near(rest, camera.position);
        Assert.True(Quaternion.Angle(Quaternion.identity, camera.rotation) < 0.1f);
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
        slide.MoveToPositionRight();
        EngineHost.Run(2f);
        Near(new Vector3(10f, 1f, -10f), camera.transform.position);
        Near(Vector3.zero, layer.transform.localPosition);

        camera.AddComponent<ParallaxOption>();
        layer.enabled = false;
        layer.enabled = true;
        EngineHost.Frame(Player.Step);
        slide.MoveToPositionLeft();
        EngineHost.Run(0.2f);
        Assert.InRange(camera.transform.position.x, -10f, 9f);
        EngineHost.Run(2f);
        Near(new Vector3(-10f, 1f, -10f), camera.transform.position);
        Near(new Vector3(-10f, 0f), layer.transform.localPosition);
        camera.transform.position = new Vector3(-10f, 7f, -10f);
        EngineHost.Frame(Player.Step);
        Near(new Vector3(-10f, 1f), layer.transform.localPosition);
        camera.transform.position = new Vector3(-10f, 2f, -10f);
        EngineHost.Frame(Player.Step);
        Near(new Vector3(-10f, 0.5f), layer.transform.localPosition);
    }
}

/*
 * Checks the no-ads purchase, restore and store failure, the ad schedule with its network and
 * pause conditions, the infos messages and mail button, and the rating prompt. Each test first
 * sets the store, remote settings, platform, reachability or build type through the service
 * classes and the host. It then watches Advertisement.ShownCount, the opened URLs or the screen
 * text.
 */
using System.Collections.Generic;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

public class ShopAdsTests
{
    [Fact]
    public void AnUnpaidPurchaseChangesNothingAndABoughtOneThanksTheBuyerAndStopsTheAds()
    {
        Player p = SettingsHost.Play();
        Assert.Contains("texts: Message \"Remove all ads with a one-time purchase.\", Price \"$0.99\"", p.Run("click Shop"));
        p.Run("click BuyNoAds");
        // Until the product is marked bought, a Buy click leaves the receipt flag false.
        Assert.False(IAPManager.Instance.HasNoAdsReceip);

        UnityPurchasing.MarkBought(IAPManager.kProductIDNoAds);
        p.Run("click BuyNoAds");
        p.Run("click Close");
        string shop = p.Run("click Shop");
        Assert.Contains("Message \"Thank you for your support!", shop);
        // After the purchase the shop shows thanks and only a Back button. Even with a one-second
        // ad timer no ad shows and no AdsBehaviour exists.
        Assert.Contains("buttons: Back\n", shop);

        RemoteSettings.Set("adsTimer", 1);
        p.Run("click Back");
        p.Run("wait 2");
        p.Run("click level 1");
        p.Run("wait 1");
        Assert.Equal(0, Advertisement.ShownCount);
        Assert.False(AdsBehaviour.HasInstance);
    }

    [Fact]
    public void RestoreFindsNoPurchasesAndAStoreThatFailsLetsPlayWithoutAds()
    {
        SettingsHost.Play();
        List<string> logs = new List<string>();
        Application.LogCallback log = (message, stack, type) => logs.Add(message);
        Application.logMessageReceived += log;
        IAPManager.Instance.RestorePurchases();
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        IAPManager.Instance.RestorePurchases();
        Application.logMessageReceived -= log;
        // On LinuxPlayer restore is refused with a log line. As iPhone it runs and reports that
        // nothing was continued.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", logs);
        Assert.Contains(logs, l => l.StartsWith("RestorePurchases continuing: False."));

        IAPManager.Instance.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
        // After a failed store initialisation, 361 s of play still brings no ad on a menu load.
        EngineHost.Run(361f, 19f);
        EngineHost.LoadScene(Scenes.Menu);
        Assert.Equal(0, Advertisement.ShownCount);
    }

    [Fact]
    public void AnAdShowsOnASceneLoadOnceItsTimeHasComeUnderTheLoadingPanel()
    {
        Player p = SettingsHost.Play();
        RemoteSettings.Set("adsTimer", 5);
        p.Run("wait 5");
        p.Run("click level 1");
        string showing = p.Run("wait 1");
        Assert.Equal(1, Advertisement.ShownCount);
        // With the five-second timer elapsed, the ad shows on loading level 1 while the loading
        // panel is up. Three seconds later the panel is gone and the level's inventory shows.
        Assert.Contains("panels: LoadingPanel", showing);
        string after = p.Run("wait 3");
        Assert.DoesNotContain("LoadingPanel", after);
        Assert.Contains("inventory: Dynamite", after);
    }

    [Fact]
    public void AdsWaitSixMinutesOfPlayAndTheNetwork()
    {
        SettingsHost.Play();
        Advertisement.Reset();
        EngineHost.Reachability = NetworkReachability.NotReachable;
        EngineHost.Run(361f, 19f);
        EngineHost.LoadScene(Scenes.Menu);
        // With no network, no ad shows even after six minutes. Once the network is reachable, the
        // next menu load shows one.
        Assert.Equal(0, Advertisement.ShownCount);

        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.LoadScene(Scenes.Menu);
        Assert.Equal(1, Advertisement.ShownCount);
        EngineHost.Run(4f, 1f);
        EngineHost.Run(352f, 16f);
        PauseManager.Pause();
        EngineHost.Run(30f, 15f);
        PauseManager.Resume();
        EngineHost.Run(4f, 4f);
        EngineHost.LoadScene(Scenes.Menu);
        // After that ad, 4 + 352 + 4 = 360 s of unpaused play is not enough for a second ad, and 3
        // s more is. The 30 s spent paused does not count.
        Assert.Equal(1, Advertisement.ShownCount);
        EngineHost.Run(3f, 3f);
        EngineHost.LoadScene(Scenes.Menu);
        Assert.Equal(2, Advertisement.ShownCount);
    }

    [Fact]
    public void InfosShowEachMessageOnceAndTheMailButtonWritesToTheContact()
    {
        Player p = SettingsHost.Play();
        InfosButton button = Object.FindObjectOfType<InfosButton>();
        ExecuteEvents.Execute<IPointerDownHandler>(button.gameObject, new PointerEventData(), (h, d) => h.OnPointerDown(d));
        Assert.Equal("Highlight", button.text.colorGradientPreset.name);
        string first = p.Run("click Infos");
        Assert.Equal("Normal", button.text.colorGradientPreset.name);
        // Pressing the button highlights its text and the click restores it. Messages come one per
        // Ok, and the mail button appears only with the third.
        Assert.Contains("texts: Message \"Drag items", first);
        Assert.DoesNotContain("Mail", first);
        Assert.Contains("texts: Message \"Music, effects", p.Run("click Ok"));
        Assert.Contains("Mail", p.Run("click Ok"));
        p.Run("click Mail");
        Assert.Equal(new[] { "mailto:contact@example.com" }, EngineHost.OpenedUrls);

        p = SettingsHost.Again();
        // In a new run the messages already seen are not shown again.
        Assert.DoesNotContain("InfosPanel", p.Run("click Infos"));
    }

    [Fact]
    public void TheRatingPromptHidesTheLevelAndIsRememberedOutsideDebugBuilds()
    {
        Player p = SettingsHost.Play();
        EngineHost.IsDebugBuild = true;
        EngineHost.LoadScene(Scenes.RateLevel);
        string asked = p.Run("wait 1");
        Assert.Contains("panels: RatePanel", asked);
        Assert.DoesNotContain("Pause", asked);
        p.Run("click NoThanks");
        EngineHost.LoadScene(Scenes.RateLevel);
        Assert.Contains("panels: RatePanel", p.Run("wait 1"));
        // In a debug build, declining lets the prompt return and opens no link. Outside debug
        // builds Rate Now opens one store link, and the next run skips the prompt.
        Assert.Empty(EngineHost.OpenedUrls);

        EngineHost.IsDebugBuild = false;
        Assert.Contains("buttons: Pause", p.Run("click RateNow"));
        Assert.StartsWith("market://details?id=", Assert.Single(EngineHost.OpenedUrls));
        p = SettingsHost.Again();
        EngineHost.LoadScene(Scenes.RateLevel);
        Assert.DoesNotContain("RatePanel", p.Run("wait 1"));
    }
}

/*
 * Tries to show an ad on every scene load, but only once timeBetweenAds seconds of frame time have
 * passed since the last show or result; the remote setting "adsTimer" can replace that interval.
 * Before each attempt CheckInitialize destroys the whole object if a no-ads receipt is held, and
 * otherwise starts the advertisement SDK when the device has a network. When an ad ends, its
 * result callback resumes the game, clears IsShowing and hides the loading panel.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdsBehaviour : GameSingleton<AdsBehaviour> {

  float timeFromLastAd = 0;

  ShowOptions showOptions;

  int timeBetweenAds = GameConstantes.SECONDS_BETWEEN_ADS;

  public bool IsShowing {
    get;
    protected set;
  }

  protected override void InitSingleton() {
    base.InitSingleton();
    showOptions = new ShowOptions();
    showOptions.resultCallback = AdvertisementResult;
    timeFromLastAd = 0;
    IsShowing = false;
    SceneManager.sceneLoaded += SceneLoad;
    RemoteSettings.Updated += HandleRemoteUpdate;
    CheckInitialize();
  }

  void SceneLoad(Scene scene, LoadSceneMode mode) {
    ShowAd();
  }

  void Update() {
    timeFromLastAd += Time.deltaTime;
  }

  public void ShowAd() {
    if (CheckInitialize() && timeFromLastAd >= timeBetweenAds && Advertisement.IsReady()) {
      IsShowing = true;
      if (Debug.isDebugBuild) {
        Debug.Log("AdsBehaviour - ShowAd");
      }
      Advertisement.Show(showOptions);
      // The timer is reset here and again in AdvertisementResult, so the next interval counts from
      // the end of the ad.
      timeFromLastAd = 0;
    }
  }

  void AdvertisementResult(ShowResult showResult) {
    if (Debug.isDebugBuild) {
      Debug.Log("AdsBehaviour - AdvertisementResult " + showResult);
    }
    PauseManager.Resume();
    IsShowing = false;
    timeFromLastAd = 0;
    if (LoadingPanel.HasInstance) {
      LoadingPanel.Instance.gameObject.SetActive(false);
    }
  }

  bool CheckInitialize() {
    if (GameSingleton<IAPManager>.HasInstance && GameSingleton<IAPManager>.Instance.HasNoAdsReceip) {
      Destroy(gameObject);
      return false;
    }
    if (!Advertisement.isInitialized && Application.internetReachability != NetworkReachability.NotReachable) {
      Advertisement.Initialize("YOUR_ADS_GAME_ID", Debug.isDebugBuild);
    }
    return true;
  }

  void HandleRemoteUpdate() {
    timeBetweenAds = RemoteSettings.GetInt("adsTimer", GameConstantes.SECONDS_BETWEEN_ADS);
  }

  void OnDisable() {
    // Unsubscribing happens only with a no-ads receipt, the case in which CheckInitialize destroys
    // this object.
    if (GameSingleton<IAPManager>.HasInstance && GameSingleton<IAPManager>.Instance.HasNoAdsReceip) {
      SceneManager.sceneLoaded -= SceneLoad;
      RemoteSettings.Updated -= HandleRemoteUpdate;
    } else {
      Application.Quit();
    }
  }

}

/*
 * Runs a level's win and loss logic. Awake builds the missions, three score tiers plus an optional
 * height mission; Update steps every mission until a result is forced and periodically rechecks
 * whether play has settled, and LateUpdate turns a forced result into a delayed LevelFailed or
 * LevelSuccess call, silencing music for the same delay. Mission states report back through
 * IsLevelOver and ForceFail, and a forced failure wins over a success. An active tutorial or a
 * zero time scale suspends all of this.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionsManager : SceneSingleton<MissionsManager> {

  [SerializeField]
  private int scoreBronzeStar = 0;
  [SerializeField]
  private int scoreSilverStar = 0;
  [SerializeField]
  private int scoreGoldStar = 0;
  [SerializeField]
  private bool maxHeightMission = false;
  [SerializeField]
  private float maxHeight = 0f;

  private LevelUIManager levelUIManager = null;

  /// <summary>
  /// RefreshIsLevelOver treats this shared flag as play still moving; LateUpdate clears it every
  /// frame, so it counts only if set again since the previous LateUpdate.
  /// </summary>
  public static bool SomeThingIsMoving = false;

  private List<AbstractMissionPattern> missions = new List<AbstractMissionPattern>();
  private bool isLevelOver = false;
  /// <summary>
  /// These latches keep LateUpdate from scheduling LevelFailed or LevelSuccess more than once;
  /// LevelSuccess clears isForcingFinish when the level turns out not to be over, allowing another
  /// attempt.
  /// </summary>
  private bool isInvokingFail = false;
  private bool isForcingFinish = false;

  private SimpleTimer timer = null;

  private LevelStatistic stat = null;

  public bool forceFail {
    get;
    protected set;
  }
  public bool forceSuccess {
    get;
    protected set;
  }

  public bool hasMaxHeightMission {
    get {
      return maxHeightMission;
    }
  }

  public int minimumScore {
    get {
      return scoreBronzeStar;
    }
  }
  
  /// <summary>
  /// True when there is no height mission; otherwise the result of the first
  /// MissionMaxHeightPattern found, or false if none is in the list.
  /// </summary>
  public bool maxHeightSuccess {
    get {
      if (!maxHeightMission) {
        return true;
      }
      foreach(var mission in missions) {
        if (mission is MissionMaxHeightPattern) {
          return mission.IsSuccess();
        }
      }
      return false;
    }
  }

  protected override void Awake() {
    base.Awake();
    // RefreshIsLevelOver keeps the level open while this shared fire count is above zero, so it is
    // zeroed when the manager wakes.
    FireUtil.OnFireCount = 0;
    InitMissions();
    levelUIManager = FindObjectOfType<LevelUIManager>();
    if (levelUIManager == null) {
      Debug.LogError("levelUIManager not found !");
    }
    // SimpleTimer takes a frequency: the first end check runs after 5 s, then every 0.2 s (see
    // Update).
    timer = new SimpleTimer(0.2f);
    stat = null;
  }

  void InitMissions() {
    // Only the bronze tier is mandatory, so reaching it alone can complete the level; silver and
    // gold only add stars.
    missions.Add(new MissionScorePattern(scoreBronzeStar, true));
    missions.Add(new MissionScorePattern(scoreSilverStar, false));
    missions.Add(new MissionScorePattern(scoreGoldStar, false));
    ScoreUI.Instance.SetScoreTarget(scoreBronzeStar, scoreSilverStar, scoreGoldStar);
    if (maxHeightMission) {
      // The height target sits half a unit below maxHeight, on the same line OnDrawGizmos draws.
      missions.Add(new MissionMaxHeightPattern(maxHeight - 0.5f, true));
    }
  }

  void Update() {

    if (Tuto.HasActive) {
      return;
    }

    if (Time.timeScale == 0) {
      return;
    }

    // Once a result is forced, missions stop updating, so their states no longer change.
    if (!forceFail && !forceSuccess) {
      MissionsUpdate();
    }

    if (!isLevelOver && timer.IsTime()) {
      RefreshIsLevelOver();
      // The exact comparison matches only the value set in Awake, so the switch to 5 checks a
      // second happens once.
      if (timer.Frequency == 0.2f) {
        timer.Frequency = 5f;
      }
    }
    
  }

  void LateUpdate() {
    if (Tuto.HasActive) {
      return;
    }
    if (Time.timeScale == 0) {
      return;
    }
    // The failure branch is checked first, and the success branch also requires no forced failure,
    // so a failure always takes precedence.
    if (forceFail && !isInvokingFail) {
      if (Debug.isDebugBuild) {
        Debug.Log("MissionsManager - Invoke LevelFailed");
      }
      isInvokingFail = true;
      GameSingleton<MusicManager>.Instance.Silent(2.0f);
      Invoke("LevelFailed", 2.0f);
    } else if (!forceFail && forceSuccess && !isForcingFinish) {
      if (Debug.isDebugBuild) {
        Debug.Log("MissionsManager - Invoke LevelSuccess");
      }
      isForcingFinish = true;
      GameSingleton<MusicManager>.Instance.Silent(1.0f);
      Invoke("LevelSuccess", 1.0f);
    }
    SomeThingIsMoving = false;
  }

  void MissionsUpdate() {
    for(int i=0; i< missions.Count; i++) {
      missions[i].Update();
    }
  }

  public bool IsLevelOnSuccess {
    get {
      for(int i=0; i < missions.Count; i++) {
        if (missions[i].mandatory && !missions[i].IsSuccess()) {
          return false;
        }
      }
      return true;
    }
  }
  
  public bool IsLevelOver {
    get {
      if (Tuto.HasActive) {
        return false;
      }
      return isLevelOver;
    }
  }

  public void ForceFail() {
    if (Tuto.HasActive) {
      return;
    }
    if (!forceFail) {
      forceFail = true;
    }
  }

  public void TryForceSuccess() {
    if (Debug.isDebugBuild) {
      Debug.Log("MissionsManager - TryForceSuccess");
    }
    if (Tuto.HasActive) {
      return;
    }
    if (!forceSuccess && AllMandatorySuccess()) {
      forceSuccess = true;
    }
  }

  void LevelFailed() {
    if (Debug.isDebugBuild) {
      Debug.Log("MissionsManager - LevelFailed");
    }
    levelUIManager.LevelFail();
    SendAnalytics();
  }

  public void LevelSuccess() {
    // The level-over check is redone before finishing: if the score is still counting or something
    // is still in play, the finish is cancelled and music restored, and because forceSuccess stays
    // set, LateUpdate schedules LevelSuccess again one second later.
    isLevelOver = false;
    RefreshIsLevelOver();
    if (!isLevelOver) {
      isForcingFinish = false;
      GameSingleton<MusicManager>.Instance.UnSilent(1.0f);
      return;
    }
    if (Debug.isDebugBuild) {
      Debug.Log("MissionsManager - LevelSuccess");
    }
    levelUIManager.LevelSuccess();
    EventManager.TriggerEvent(EventManager.EVENT.LEVEL_SUCCESS);
    SendAnalytics();
  }

  public void SendAnalytics() {
    // The fourth argument is true only when success was forced without any forced failure.
    stat = new LevelStatistic(
      Application.version,
      PlayerDatas.Instance.getCurrentLevel().LevelName,
      PlayerDatas.Instance.getCurrentLevel().Score,
      !forceFail && forceSuccess,
      false);
    FBAnalyticsManager.SendLevelPlayedAnalitics(stat);
  }

  public void SendAnalyticsFromRetry() {
    // Here the fourth argument is true only when a failure was forced but LevelFailed has not yet
    // been scheduled.
    stat = new LevelStatistic(
      Application.version,
      PlayerDatas.Instance.getCurrentLevel().LevelName,
      PlayerDatas.Instance.getCurrentLevel().Score,
      forceFail && !isInvokingFail,
      true);
    FBAnalyticsManager.SendLevelPlayedAnalitics(stat);
  }

  public void OnDrawGizmos() {
    Gizmos.color = Color.yellow;
    if (maxHeightMission && maxHeight != 0f) {
      Gizmos.DrawLine(new Vector2(-100, maxHeight - 0.5f), new Vector2(100, maxHeight - 0.5f));
    }
  }

  void RefreshIsLevelOver() {

    if (Tuto.HasActive) {
      isLevelOver = false;
      return;
    }

    // Once set, the over state holds; only LevelSuccess clears it before rechecking.
    if (isLevelOver) {
      return;
    }

    if (ScoreUI.Instance.scoreInProgress ||
      ((MissionHeightGraphic.Instance != null) &&
      MissionHeightGraphic.Instance.GraphicOnProgress())) {
      isLevelOver = false;
      return;
    }

    // An empty or missing destructible list ends the level even while something burns, because
    // this check comes before the fire count.
    if (Destructible.DefaultInGame == null || Destructible.DefaultInGame.Count == 0) {
      isLevelOver = true;
      return;
    }

    if (FireUtil.OnFireCount > 0) {
      isLevelOver = false;
      return;
    }
    
    // Otherwise the level ends only when the inventory is empty, no placed item can still be
    // activated and nothing was flagged as moving this frame.
    if (Inventory.ItemCount == 0 && BaseItemBehaviour.ActivableInScene.Count == 0 && ! SomeThingIsMoving) {
      isLevelOver = true;
      return;
    }

    isLevelOver = false;
  }

  bool AllMandatorySuccess() {
    for (int i = 0; i < missions.Count; i++) {
      if (missions[i].mandatory && !missions[i].IsSuccess()) {
        return false;
      }
    }
    return true;
  }

}

/*
 * Terminal failed state of a score mission: it never reports success, and for a mandatory mission
 * it forces the whole level to fail once the manager reports the level over.
 */
using UnityEngine;

public class MissionScoreOnFailState : AbstractMissionState, IMissionState {

  public MissionScoreOnFailState(AbstractMissionPattern pattern) : base(pattern) {
    if (Debug.isDebugBuild) {
      Debug.Log("MissionScoreOnFailState - MissionScoreOnFailState(pattern)");
    }
  }

  public bool IsSuccess() {
    return false;
  }

  public void UpdateState() {
    if (pattern.mandatory) {
      if (MissionsManager.Instance.IsLevelOver) {
        MissionsManager.Instance.ForceFail();
      }
    }
  }

}

/*
 * Reached state of a score mission: creating it adds one star to the current level, and each
 * update then calls the inherited TryForceSuccess.
 */
using UnityEngine;

public class MissionScoreOnSuccessState : AbstractMissionState, IMissionState {

	public MissionScoreOnSuccessState(AbstractMissionPattern pattern) : base(pattern) {
		if (Debug.isDebugBuild) {
			Debug.Log("MissionScoreOnSuccessState - MissionScoreOnSuccessState");
		}
		PlayerDatas.Instance.getCurrentLevel().AddStar();
	}

	public bool IsSuccess() {
		return true;
	}

	public void UpdateState() {
		TryForceSuccess();
	}
}

/*
 * Waiting state of a score mission: each update compares the current level's score to the goal and
 * moves to the success state on reaching it, or to the fail state if the level ends first; the
 * score is checked first, so both happening together counts as success.
 */
using UnityEngine;

public class MissionScoreOnProcessState : AbstractMissionState, IMissionState {

	private int scoreGoal;
	private LevelDatas levelDatas;

	public MissionScoreOnProcessState(MissionScorePattern pattern, int scoreGoal) : base(pattern) {
		this.scoreGoal = scoreGoal;
		levelDatas = PlayerDatas.Instance.getCurrentLevel();
	}

	public bool IsSuccess() {
		return false;
	}

	public void UpdateState() {
		if (levelDatas.Score >= scoreGoal) {
			pattern.currentState = new MissionScoreOnSuccessState( pattern );
		}else if (MissionsManager.Instance.IsLevelOver) {
			pattern.currentState = new MissionScoreOnFailState( pattern );
		}
	}
}

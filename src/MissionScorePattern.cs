/*
 * Score mission with a goal and a mandatory flag; it starts in the in-progress state, which later
 * replaces currentState with a success or fail state.
 */
using UnityEngine;

public class MissionScorePattern : AbstractMissionPattern {

  private static GameObject MissionScoreUI;

  private GameObject missionScoreUI;

	public MissionScorePattern(int score, bool mandatory) {
    if (Debug.isDebugBuild) {
      Debug.Log("MissionScorePattern - MissionScorePattern(" + score + ", " + mandatory + ")");
    }
    currentState = new MissionScoreOnProcessState(this, score);
    this.mandatory = mandatory;
  }

}

/*
 * Failing state for the max-height mission. Each update, it returns to success once the highest
 * point is at or below maxHeight.
 */
using UnityEngine;

public class MissionMaxHeightOnFailState : AbstractMissionState, IMissionState
{

    public MissionMaxHeightOnFailState(MissionMaxHeightPattern pattern) : base(pattern)
    {
		if (Debug.isDebugBuild) Debug.Log("MissionScoreOnFailState - MissionScoreOnFailState(pattern)");
    }

    public bool IsSuccess()
    {
        return false;
    }

    public void UpdateState()
    {
        // PASSAGE EN SUCCESS
        if (((MissionMaxHeightPattern)pattern).maxHeight >= ((MissionMaxHeightPattern)pattern).CurrentMaxHeight)
        {
            pattern.currentState = new MissionMaxHeightOnSuccessState((MissionMaxHeightPattern)pattern);
        }
		else if(pattern.mandatory && SceneSingleton<MissionsManager>.Instance.IsLevelOver)
        {
            SceneSingleton<MissionsManager>.Instance.ForceFail();
        }
    }
}

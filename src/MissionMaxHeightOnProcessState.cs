/*
 * Starting state of the max-height mission. Its first update moves to success or fail and replaces
 * itself.
 */
using UnityEngine;

public class MissionMaxHeightOnProcessState : AbstractMissionState, IMissionState
{
    public MissionMaxHeightOnProcessState(MissionMaxHeightPattern pattern) : base(pattern)
    {
		if (Debug.isDebugBuild) Debug.Log("MissionMaxHeightOnProcessState - MissionMaxHeightOnProcessState(pattern");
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
        // PASSAGE EN FAIL MAIS EN ATTENTE ETAT MODIF
        else
        {
            pattern.currentState = new MissionMaxHeightOnFailState((MissionMaxHeightPattern)pattern);
        }
    }
}

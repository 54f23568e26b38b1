using UnityEngine;

/// <summary>
/// Height is at or under the limit; it drops to fail when the height rises above, otherwise it may
/// end the level as a success.
/// </summary>
public class MissionMaxHeightOnSuccessState : AbstractMissionState, IMissionState
{

    public MissionMaxHeightOnSuccessState(MissionMaxHeightPattern pattern) : base(pattern)
    {

		if (Debug.isDebugBuild) Debug.Log("MissionMaxHeightOnSuccessState - MissionMaxHeightOnSuccessState(pattern)");
    }

    public bool IsSuccess()
    {
        return true;
    }

    public void UpdateState()
    {
        // PASSAGE EN FAIL
		if (((MissionMaxHeightPattern)pattern).maxHeight <  ((MissionMaxHeightPattern)pattern).CurrentMaxHeight)
        {
            pattern.currentState = new MissionMaxHeightOnFailState((MissionMaxHeightPattern)pattern);
        }
        // ON SUCCESS
        else
        {
            // SI LA MISSION EST TERMINER ALORS ON FORCE LA MISSION. ETAT FORCE SUCCESS
            TryForceSuccess();
        }

    }
}

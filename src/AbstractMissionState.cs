/*
 * Base for mission states. It keeps the owning pattern so states can replace pattern.currentState,
 * and it can ask MissionsManager to force a level success.
 */
using UnityEngine;

public abstract class AbstractMissionState
{

    public AbstractMissionPattern pattern;

    MissionsManager missionsManager = SceneSingleton<MissionsManager>.Instance;

    public AbstractMissionState(AbstractMissionPattern pattern)
    {
        this.pattern = pattern;
    }

    /// <summary>
    /// Force victory if this state is a success state
    /// </summary>
    protected void TryForceSuccess()
    {
        // The request is made only once the level is over, and only if no forced success or forced
        // fail is already set.
        if (missionsManager.IsLevelOver && !missionsManager.forceSuccess && !missionsManager.forceFail)
        {
            missionsManager.TryForceSuccess();
        }
    }
}

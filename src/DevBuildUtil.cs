/*
 * Exposes one action that unlocks every level through the shared player data.
 */
using UnityEngine;

public class DevBuildUtil : MonoBehaviour 
{

    public void UnlockAllLevels()
    {
        PlayerDatas.Instance.UnLockAll();
    }
}

/*
 * Deletes each level's saved tutorial flag, which PlayerPrefs stores as "TUTO_" plus the level
 * name.
 */
using UnityEngine;

public class ResetTutos : MonoBehaviour
{
    public void RestTutos()
    {
        foreach(LevelDatas level in PlayerDatas.Instance.GetAllLevels())
        {
            if(PlayerPrefs.HasKey("TUTO_" + level.LevelName))
            {
                PlayerPrefs.DeleteKey("TUTO_" + level.LevelName);
            }
        }
    }
}

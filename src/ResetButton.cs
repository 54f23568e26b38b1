/*
 * Click reports a retry through the scene's missions manager.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{
    public void Click()
    {
        SceneSingleton<MissionsManager>.Instance.SendAnalyticsFromRetry();
    }
}

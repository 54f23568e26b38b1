/*
 * Shows and enables this object's button only while the missions manager reports the level as
 * succeeded, checked every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuccessButton : MonoBehaviour 
{
    private Button button;
    private Image image;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponent<Image>();
    }

	void Update () 
	{
        button.enabled = SceneSingleton<MissionsManager>.Instance.IsLevelOnSuccess;
        image.enabled = SceneSingleton<MissionsManager>.Instance.IsLevelOnSuccess;
	}
}

/*
 * Binds a slider to Unity's quality level. Start shows the current level, and ChangeQualityLevel
 * applies the slider value truncated to an int.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySlider : MonoBehaviour
{
    public Slider qualitySlider;

	void Start () 
	{
        if (qualitySlider == null)
        {
            Debug.LogError("Cannot find slider !");
        }

        qualitySlider.value = QualitySettings.GetQualityLevel();
    }

    public void ChangeQualityLevel()
    {
        QualitySettings.SetQualityLevel((int)qualitySlider.value,true);
    }
}

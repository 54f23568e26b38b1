/*
 * Swaps a TextMeshPro label's gradient preset: highlighted while pressed, normal when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfosButton : MonoBehaviour, IPointerDownHandler, IPointerExitHandler 
{

    public TMPro.TextMeshProUGUI text;

    public TMPro.TMP_ColorGradient normalGradient;
    public TMPro.TMP_ColorGradient hightLightGradient;

    /// <summary>
    /// Resetting on enable clears a highlight left over if the object was disabled mid-press.
    /// </summary>
    void OnEnable()
    {
        text.colorGradientPreset = normalGradient;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        text.colorGradientPreset = hightLightGradient;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        text.colorGradientPreset = normalGradient;
    }
}

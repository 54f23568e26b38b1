/*
 * On each enable, copies IAPManager's no-ads price into this text, which stays empty until the
 * store initializes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextPrice : MonoBehaviour {

    private TextMeshProUGUI text;

    void Awake() {
        text = GetComponent<TextMeshProUGUI>();
    }

    void OnEnable() {
        if(text != null && GameSingleton<IAPManager>.HasInstance) { 
            text.text = GameSingleton<IAPManager>.Instance.NoAdsPrice;
        }
    }
}

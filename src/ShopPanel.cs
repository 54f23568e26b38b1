
/*
 * Each time the panel is enabled it checks the no-ads purchase. If owned, it shows a thanks
 * message and only the back button; otherwise it shows the purchase message, buy buttons and
 * price. BuyNoAds forwards to IAPManager.
 */
using SmartLocalization;


using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour {

    public GameObject Buttons;
    public GameObject BackButton;
    public TextMeshProUGUI message;
    public GameObject Price;

    void OnEnable() {
        // Without an IAPManager instance the purchase view is shown; a purchase made while open
        // appears only after the panel is re-enabled.
        if(GameSingleton<IAPManager>.HasInstance && GameSingleton<IAPManager>.Instance.HasNoAdsReceip) {
            message.text = LanguageManager.Instance.GetTextValue("BuyNoAdsThanks");
            Buttons.gameObject.SetActive(false);
            Price.gameObject.SetActive(false);
            BackButton.gameObject.SetActive(true);
        }
        else {
            message.text = LanguageManager.Instance.GetTextValue("BuyNoAds");
            Buttons.gameObject.SetActive(true);
            Price.gameObject.SetActive(true);
            BackButton.gameObject.SetActive(false);
        }
    }

    public void BuyNoAds() {
        GameSingleton<IAPManager>.Instance.BuyNoAds();
    }
}

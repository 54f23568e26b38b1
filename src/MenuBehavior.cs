/*
 * When the menu scene wakes, UpdateGame, which is empty, is called if the stored LAST_VERSION
 * differs from the app version; this class does not write that key. Start plays menu music when no
 * MusicManager exists yet, then picks the language. A saved supported CULTURE_CODE is kept;
 * otherwise the device culture if supported, else "en", is saved. The saved code is then applied.
 */
using UnityEngine;
using SmartLocalization;

public class MenuBehavior : MonoBehaviour {
    public const string LAST_VERSION = "LAST_VERSION";

    void Awake() {
        if (!PlayerPrefs.HasKey(LAST_VERSION) || !PlayerPrefs.GetString(LAST_VERSION).Equals(Application.version)) {
            UpdateGame();
        }
    }

    void Start() {
        if (!MusicManager.HasInstance) {
            MusicManager.Instance.PlayBackground(MusicConstantes.Instance.menu, 2);
        }

        ManageCulture();
    }

    void UpdateGame() {
        // DO NOTHING
    }
    
    void ManageCulture() {
        if (!PlayerPrefs.HasKey("CULTURE_CODE") || !LanguageManager.Instance.IsCultureSupported(PlayerPrefs.GetString("CULTURE_CODE"))) {
            if (LanguageManager.Instance.GetDeviceCultureIfSupported() != null) {
                PlayerPrefs.SetString("CULTURE_CODE", LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode); // Device language Match with App available language
            }
            else {
                PlayerPrefs.SetString("CULTURE_CODE", "en"); // Use Default if not match with any
            }
        }

        // The saved code is always applied, whether it was just written or kept from before.
        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetString("CULTURE_CODE"));
    }
}

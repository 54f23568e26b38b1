/*
 * Shows the localized text for a settable key on this object's TextMeshPro label. It refreshes
 * when the key is set and whenever the language manager reports a language change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizedWorldName : MonoBehaviour {


    TextMeshProUGUI text;
    string key;

    public string Key
    {
        set
        {
            key = value;
            OnChangeLanguage(LanguageManager.Instance);
        }
    }

    void Start () 
	{
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        OnChangeLanguage(languageManager);
	}
	
	void OnChangeLanguage(LanguageManager languageManager)
	{
        // The lazy lookup lets the Key setter work even before Start has run.
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }

        text.text = languageManager.GetTextValue(key);
	}

    void OnDestroy()
    {
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
}

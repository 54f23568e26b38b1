/*
 * Lets the player cycle through the localization library's supported languages, wrapping at either
 * end, and shows the loaded culture's native name in a text field. The language list is cached in
 * OnEnable, so the step methods assume the object has been enabled first. Every change is also
 * saved to player preferences.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

public class ChangeCulture : MonoBehaviour
{
    #region inspector
    [SerializeField]
    Text currentCultureText;
    #endregion

    #region attributes
    List<SmartCultureInfo> supportedLanguges;
    #endregion

    #region Unity
    void OnEnable()
    {
        supportedLanguges = LanguageManager.Instance.GetSupportedLanguages();
        currentCultureText.text = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName;
    }

    #endregion

    #region API
    public void NextCulure()
    {
        int index = supportedLanguges.IndexOf(LanguageManager.Instance.CurrentlyLoadedCulture);
        // Wraps from the last language back to the first; an index of -1, for a culture missing
        // from the list, becomes 0.
        if (index == supportedLanguges.Count - 1)
        {
            index = 0;
        }
        else
        {
            index++;
        }

        Change(index);
    }

    public void PreviousCulure()
    {
        int index = supportedLanguges.IndexOf(LanguageManager.Instance.CurrentlyLoadedCulture);
        // Wraps from the first language to the last. If the current culture is not in the list,
        // IndexOf gives -1 and this selects the last.
        if (index <= 0)
        {
            index = supportedLanguges.Count - 1;
        }
        else
        {
            index--;
        }

        Change(index);
    }
    #endregion

    private void Change(int index)
    {
        LanguageManager.Instance.ChangeLanguage(supportedLanguges[index]);
        currentCultureText.text = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName;
        // Persists the loaded language code under this key.
        PlayerPrefs.SetString("CULTURE_CODE", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
    }
}

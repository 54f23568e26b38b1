/*
 * Shows a rating prompt in place of the level UI until an answer is stored in PlayerPrefs.
 */
using UnityEngine;

public class RateBehaviour : MonoBehaviour
{

    [SerializeField]
    GameObject ratePanel;

    void Start()
    {
        if (PlayerPrefs.HasKey("HasRate"))
        {
            Destroy(this.gameObject);
        } else
        {
            LevelUIManager.Instance.gameObject.SetActive(false);
            ratePanel.SetActive(true);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the rest of this method still runs. Any
    /// answer, yes or no, sets the key, so outside debug builds the prompt never returns.
    /// </summary>
    public void Rate(bool goRate)
    {
        LevelUIManager.Instance.gameObject.SetActive(true);

        Destroy(this.gameObject);

        if (!Debug.isDebugBuild)
        {
            PlayerPrefs.SetInt("HasRate", goRate ? 1 : 0);
        }

        if(goRate)
        {
            Application.OpenURL("market://details?id=com.example.mylittledemolition");
        }
    }
}

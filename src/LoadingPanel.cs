/*
 * Progress display for an asynchronous scene load. UIManager's loading coroutines store their
 * AsyncOperation in the static loadingOperation. Each frame, this panel copies that operation's
 * progress to the slider and to a whole-percent label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour 
{
    protected static LoadingPanel instance;

    public static AsyncOperation loadingOperation;

    public TextMeshProUGUI progressText;
    public Slider Slider;

    public static bool HasInstance
    {
        get
        {
            return instance != null;
        }
    }

    public static LoadingPanel Instance
    {
        get
        {
            return instance;
        }
    }

	void OnEnable() 
	{
        instance = this;

        progressText.text = "0%";

        Slider.value = 0;
	}

    void Update()
    {
        if(loadingOperation != null)
        {
            Slider.value = loadingOperation.progress;
            // ToString("0") rounds, so progress 0.456 shows as 46%.
            progressText.text = (loadingOperation.progress * 100f).ToString("0") + "%";
        }
    }

    void OnDisable()
    {
        loadingOperation = null;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

}

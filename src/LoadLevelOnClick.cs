/*
 * Level-select button built on UIManager. SetLevel fills it with a level, shows the stage number
 * and picks a lock or star sprite. LoadLevel then either loads that level's scene, or plays a lock
 * sound and animation. The pointer handlers switch the label gradient only for unlocked levels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;


public class LoadLevelOnClick : UIManager, IPointerDownHandler, IPointerExitHandler {

    public TextMeshProUGUI text;
    public TMP_ColorGradient normalGradient;
    public TMP_ColorGradient hightLightGradient;

    public Sprite stars0;
    public Sprite stars1;
    public Sprite stars2;
    public Sprite stars3;
    public Sprite Lock;

    public AudioClip soundUnlock;
    public AudioClip soundLock;

    LevelDatas level;
    bool levelLock;
    Animator animator;


    /// <summary>
    /// Call before use: until then level is null, and LoadLevel treats the button as locked.
    /// </summary>
    public void SetLevel(LevelDatas level, bool levelLock)
    {
        this.level = level;
        this.levelLock = levelLock;
        text.text = level.stageIndex.ToString();
        // The Animator is cached here; LoadLevel fetches it when SetLevel has not run.
        animator = GetComponent<Animator>();

        if (levelLock)
        {
            GetComponent<Image>().sprite = Lock;
            text.enabled = false;
        }
        else
        {
            // A MaxStar value outside 0 to 3 leaves the Image's current sprite unchanged.
            if (level.MaxStar == 0)
            {
                GetComponent<Image>().sprite = stars0;
            }
            else if (level.MaxStar == 1)
            {
                GetComponent<Image>().sprite = stars1;
            }
            else if (level.MaxStar == 2)
            {
                GetComponent<Image>().sprite = stars2;
            }
            else if (level.MaxStar == 3)
            {
                GetComponent<Image>().sprite = stars3;
            }
        }


    }

    public void LoadLevel()
    {
        if (level != null && !levelLock)
        {
            SoundFXManager.PlayOneShot(soundUnlock);
            // UIManager.LoadScene fires the level-load event, and falls back to the menu for a
            // null or empty name.
            LoadScene(level.LevelName);
        }
        else
        {
            SoundFXManager.PlayOneShot(soundLock);
            if (animator == null)
                animator = GetComponent<Animator>();
            animator.Play("LoadLevelLock");
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Locked buttons skip the gradient change, since SetLevel disabled their label.
        if (!levelLock)
        {
            text.colorGradientPreset = hightLightGradient;
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!levelLock)
        {
            text.colorGradientPreset = normalGradient;
        }
    }
}

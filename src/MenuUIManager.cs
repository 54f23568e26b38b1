/*
 * Menu screen that toggles an animator's isDisplay flag and wipes all saved progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuUIManager : UIManager
{
    private readonly string boolName = "isDisplay";

    public void DisableIsDisplayInAnimator(Animator animator)
    {
        animator.SetBool(boolName, false);
    }

    public void EnableIsDisplayInAnimator(Animator animator)
    {
        animator.SetBool(boolName, true);
    }


    public void RestGame()
    {
        // Resets the in-memory data first, then deletes every PlayerPrefs key.
        PlayerDatas.Instance.ResetAll();
        PlayerPrefs.DeleteAll();
    }
}

/*
 * Base for screens that load scenes. It wires the loading panel to the level-load event, opens the
 * leave-game panel on Escape, and loads scenes asynchronously while LoadingPanel reads the shared
 * operation. Loading by name first recycles pooled objects and waits one frame before cleaning the
 * pool. NextScene moves to the next level in the same world, or back to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    protected const string MENU_LEVEL_NAME = "Menu";

    [SerializeField]
    protected GameObject loadingPanel;

    LeaveGamePanel leaveGamePanel;



    /// <summary>
    /// Subclasses that override OnEnable or OnDisable must call the base, or the event subscription
    /// and panel setup are lost.
    /// </summary>
    public virtual void OnEnable()
    {
        if (loadingPanel != null)
        {
            loadingPanel.SetActive(false);
            // Subscribes only when a loading panel exists, matching the guarded unsubscribe in
            // OnDisable.
            EventManager.levelLoadEvent += ShowLoadingPanel;
        }

        leaveGamePanel = GetComponentInChildren<LeaveGamePanel>(true);
        if(leaveGamePanel != null)
        {
            leaveGamePanel.gameObject.SetActive(false);
        }
    }

    public virtual void OnDisable()
    {
        if (loadingPanel != null)
        {
            EventManager.levelLoadEvent -= ShowLoadingPanel;
        }
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && leaveGamePanel != null)
        {
            leaveGamePanel.gameObject.SetActive(true);
        }
    }

    void ShowLoadingPanel()
    {
        if (loadingPanel != null)
        {
            loadingPanel.SetActive(true);
        }
    }

    public void LoadMenu()
    {
        LoadScene(MENU_LEVEL_NAME);
    }

    public void LoadScene(string scene)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("LoadScene - " + scene);
        }
        
        // The event fires before the name check, so an empty name raises it here and again through
        // LoadMenu.
        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_LOAD);
        if (scene == null || scene.Equals(String.Empty))
        {
            LoadMenu();
        }
        else
        {
            StartCoroutine(LoadSceneAsync(scene));
        }
    }

    public void LoadScene(int index)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("LoadScene - " + index);
        }

        EventManager.TriggerEvent(EventManager.EVENT.LEVEL_LOAD);
        StartCoroutine(LoadSceneAsync(index));
    }

    IEnumerator LoadSceneAsync(int index)
    {
        LoadingPanel.loadingOperation = SceneManager.LoadSceneAsync(index);

        while (!LoadingPanel.loadingOperation.isDone)
        {
            yield return null;
        }

        LoadingPanel.loadingOperation = null;
    }

    IEnumerator LoadSceneAsync(string scene)
    {
        GameSingleton<SimplePoolManager>.Instance.RecycleAll();

        yield return null;

        GameSingleton<SimplePoolManager>.Instance.CleanBeforeLoadScene();

        LoadingPanel.loadingOperation = SceneManager.LoadSceneAsync(scene);

        while (!LoadingPanel.loadingOperation.isDone)
        {
            yield return null;
        }

        LoadingPanel.loadingOperation = null;
    }

    public void NextScene()
    {
        // An unfinished current level always goes back to the menu.
        if (PlayerDatas.Instance.getCurrentLevel().IsFinish)
        {
            List<LevelDatas> levels = PlayerDatas.Instance.GetAllLevels();

            // Example: with 48 levels and the current one at index 23, index 24 loads only if it
            // has the same world index, so the last stage of a world returns to the menu.
            if (levels.Count != levels.LastIndexOf(PlayerDatas.Instance.getCurrentLevel()) + 1 
                && levels[levels.LastIndexOf(PlayerDatas.Instance.getCurrentLevel()) + 1].worldIndex == PlayerDatas.Instance.getCurrentLevel().worldIndex)
            {
                LoadScene(levels[levels.LastIndexOf(PlayerDatas.Instance.getCurrentLevel()) + 1].LevelName);
            }
            else
            {
                LoadMenu();
            }
        }
        else
        {
            LoadMenu();
        }
    }

    public void ReloadCurrentScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }
}

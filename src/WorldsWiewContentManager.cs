/*
 * Builds the level-select screen: one panel per world, each filled with level buttons, laid side
 * by side under a container that slides horizontally. Next and previous shift a target position by
 * one panel width, and Update eases the container toward it and hides each arrow at its end. Lock
 * state comes from whether the previous level in the list is finished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class WorldsWiewContentManager : MonoBehaviour
{
    #region constantes
    public float speed = 1f;
    #endregion

    #region inspector
    public Button nextButton;
    public Button previousButton;
    public GameObject worldPanel;
    public GameObject levelButton;
    public RectTransform rectTransform;
    #endregion

    #region prvates
    float iterPosition;
    int position = 0;
    Vector2 targetPosition;
    int worldCount;
    /// <summary>
    /// Set to 1 once world 1 stage 3 is found finished; the next locked button consumes it and is
    /// unlocked.
    /// </summary>
    int unlockTocken = 0;
    #endregion

    #region public API
    public void NextPanel()
    {
        position++;
        targetPosition -= new Vector2(iterPosition, 0f);
    }

    public void PreviousPanel()
    {
        position--;
        targetPosition += new Vector2(iterPosition, 0f);
    }
    #endregion

    #region Unity
    public void Awake()
    {
        // The panel width, also used to size each world panel, is the step for one page.
        iterPosition = rectTransform.rect.width;

        List<LevelDatas> scenes = PlayerDatas.Instance.GetAllLevels();
        worldCount = CountWorlds(scenes);
        BuildWorldsPanels(scenes);
    }

    private void BuildWorldsPanels(List<LevelDatas> scenes)
    {
        LevelDatas previousScene = null;
        LevelDatas currentScene = scenes[0];

        // begin world
        for (int world = 1; world <= worldCount; world++)
        {
            GameObject tmpPanel = BuildWorldPanel(world);

            // Levels are taken from the list in order, so the list must be sorted by world and
            // then stage for buttons to land on the right panel.
            int levelCount = CountLevelInWorld(scenes, world);

            // begin level scene
            for (int level = 1; level <= levelCount; level++)
            {
                bool isLock = false;
                if (previousScene != null)
                {
                    // The first level has no predecessor and is never locked; every other level is
                    // locked until the one before it in the list is finished.
                    isLock = !PlayerDatas.Instance.GetLevelsDataByLevelName(previousScene.LevelName).IsFinish;
                    // Trace: with stage 3 finished and stage 4 not, stage 4 is open and sets the
                    // token here, and stage 5, locked by stage 4, is unlocked by that token.
                    if (previousScene.worldIndex == 1 && previousScene.stageIndex == 3 && previousScene.IsFinish)
                    {
                        unlockTocken = 1;
                    }
                }
                BuildLevelButton(tmpPanel, currentScene, isLock);
                // LastIndexOf finds the current entry's position; at the last entry, the walk
                // stops advancing.
                if (scenes.Count - 1 > scenes.LastIndexOf(currentScene))
                {
                    previousScene = currentScene;
                    currentScene = scenes[scenes.LastIndexOf(currentScene) + 1];
                }
            }
            // end level scene
        }
        // end world
    }

    private void BuildLevelButton(GameObject panel, LevelDatas currentScene, bool levelLock)
    {
        //Instantiate the level button 
        GameObject tmpButton = Instantiate(levelButton);
        tmpButton.transform.SetParent(panel.GetComponentInChildren<GridLayoutGroup>().transform, false);
        Button button = tmpButton.GetComponent<Button>();
        LevelDatas levelDatas = PlayerDatas.Instance.GetLevelsDataByLevelName(currentScene.LevelName);
        if (levelLock && unlockTocken > 0)
        {
            levelLock = false;
            unlockTocken--;
        }
        if (levelDatas != null)
        {
            button.GetComponent<LoadLevelOnClick>().SetLevel(levelDatas, levelLock);
        }

    }

    private GameObject BuildWorldPanel(int worldIndex)
    {
        //Instantiate the world panel
        GameObject tmpPanel = Instantiate(worldPanel);
        tmpPanel.transform.SetParent(this.transform, false);
        tmpPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        tmpPanel.GetComponentInChildren<TextMeshProUGUI>().gameObject.AddComponent<LocalizedWorldName>().Key = "WorldName" + worldIndex;
        return tmpPanel;
    }

    /// <summary>
    /// Returns the highest stage index, not the number of entries: stages 1, 2 and 5 give 5.
    /// </summary>
    int CountLevelInWorld(List<LevelDatas> scenes, int worldIndex)
    {
        int count = 0;
        foreach (LevelDatas scn in scenes)
        {
            if (scn.worldIndex == worldIndex)
            {
                if (count < scn.stageIndex)
                {
                    count = scn.stageIndex;
                }
            }
        }

        return count;
    }

    int CountWorlds(List<LevelDatas> scenes)
    {
        int max = 0;
        foreach (LevelDatas scn in scenes)
        {
            if (max < scn.worldIndex)
            {
                max = scn.worldIndex;
            }
        }

        return max;
    }


    public void Update()
    {
        if (Vector2.Distance(rectTransform.anchoredPosition, targetPosition) > 0)
        {
            // Lerp by deltaTime times speed closes a fraction of the remaining gap each frame, so
            // movement slows near the target; at speed 1 and 60 fps, that is about 1.7 percent per
            // frame.
            rectTransform.anchoredPosition = Vector3.Lerp(rectTransform.anchoredPosition, targetPosition, Time.deltaTime * speed);
        }

        if ((worldCount - 1) == position)
        {
            nextButton.gameObject.SetActive(false);
        }
        else
        {
            nextButton.gameObject.SetActive(true);
        }

        if (position == 0)
        {
            previousButton.gameObject.SetActive(false);
        }
        else
        {
            previousButton.gameObject.SetActive(true);
        }
    }
    #endregion
}

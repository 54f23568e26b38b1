/*
 * Holds the serialized list of levels with their unlock conditions and answers lookups over it: by
 * scene name, by number of worlds, by levels in a world, and by the level before a given one in
 * name order. World numbers are read from fixed positions in the scene name, so every listed name
 * must follow the BuildLevelName pattern.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelsManager : GameSingleton<LevelsManager>
{
    public static readonly string LEVEL_TAG = "Level";
    public static readonly string MENU_NAME = "Menu";
    public static readonly string LEVEL_NAME_SEPARATOR = "_";

    [Serializable]
    public class SceneInfos
    {
        [UnityEngine.SerializeField]
        private string sceneName;
        [UnityEngine.Header("Conditions to unlock")]
        [UnityEngine.SerializeField]
        private string sceneFinish;
        [UnityEngine.SerializeField]
        private int playerTotalStar;
        
        public string SceneName => this.sceneName;
        /// <summary>
        /// An empty or null field both mean no level has to be finished first.
        /// </summary>
        public string SceneFinishNameToUnlock => this.sceneFinish != null && this.sceneFinish != string.Empty ? this.sceneFinish : null;
        public int PlayerTotalStarToUnlock => this.playerTotalStar;
        /// <summary>
        /// Characters 7 and 8 hold the world, so "Level_W03_S05" gives "03", which parses to 3. A
        /// shorter or non-numeric name throws.
        /// </summary>
        public int WorldIndex => int.Parse(this.SceneName.Substring(7, 2));
    }   

    [UnityEngine.SerializeField]
    private List<SceneInfos> scenesInfos;

    [NonSerialized]
    private int worldCount = -1;
    [NonSerialized]
    private List<SceneInfos> scenesInfosSorted;

    public int LevelCount => scenesInfos.Count;

    public int WorldCount
    {
        get
        {
            // Computed once as the highest world index and cached. With no scenes it stays -1 and
            // is recomputed on every read.
            if (worldCount == -1)
            {
                foreach (SceneInfos sceneInfo in scenesInfos)
                {
                    if (worldCount < sceneInfo.WorldIndex)
                    {
                        worldCount = sceneInfo.WorldIndex;
                    }
                }
            }
            return worldCount;
        }
    }

    public int LevelCountInWorl(int worldIndex)
    {
        int levelCount = 0;
        foreach(SceneInfos sceneInfo in scenesInfos)
        {
            if (sceneInfo.WorldIndex == worldIndex)
            {
                levelCount++;
            }
        }
        return levelCount;
    }

    static public string BuildLevelName(int worldIndex, int levelIndexInWorld)
    {
        // ToString("00") pads to two digits, so world 2, level 7 gives "Level_W02_S07".
        return LEVEL_TAG + LEVEL_NAME_SEPARATOR + "W" + worldIndex.ToString("00") + LEVEL_NAME_SEPARATOR + "S" + levelIndexInWorld.ToString("00");
    }

    public List<SceneInfos> ScenesInfos()
    {
        return this.scenesInfos;
    }

    public SceneInfos GetSceneInfosByName(string name)
    {
        foreach (SceneInfos sceneInfo in scenesInfos)
        {
            if (sceneInfo.SceneName.Equals(name))
            {
                return sceneInfo;
            }
        }
        return null;
    }

    public SceneInfos GetPreviousLevel(SceneInfos sceneInfos)
    {
        // Sorted by scene name on first use and reused afterwards; with two-digit padding this
        // order matches world-then-level order.
        if (this.scenesInfosSorted == null)
        {
            scenesInfosSorted = scenesInfos;
            scenesInfosSorted.Sort((SceneInfos x, SceneInfos y) => { return System.String.Compare(x.SceneName, y.SceneName); });
        }

        // IndexOf compares references here, since SceneInfos defines no equality. The first level
        // or an unlisted one yields null.
        int currentIndex = scenesInfosSorted.IndexOf(sceneInfos);
        if (currentIndex > 0)
        {
            return scenesInfosSorted[currentIndex - 1];
        }

        return null;
    }
}

/*
 * A per-level record saved with binary serialization. Stored values are the name, best score, best
 * stars and finished flag, plus both index auto-properties. The current run's score, stars and
 * lock flag are NonSerialized, so they return to defaults after loading. During a run, AddScore
 * and AddStar accumulate unless LockDatas was called, and PrepareForSave then promotes any higher
 * values into the bests. IsUnlock decides access from LevelsManager's scene info and PlayerDatas.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class LevelDatas {
    private string levelName;

    private int maxScore;

    private int maxStar;

    private bool isFinish;

    [NonSerialized]
    private int stars;
    
    [NonSerialized]
    private int score;

    [NonSerialized]
    private bool datasLocked;

    public LevelDatas(string levelName) {
        this.levelName = levelName;
        maxScore = 0;
        maxStar = 0;
        stars = 0;
        score = 0;

        // Indexes come from fixed positions: two digits from character 7 for world and from 11 for
        // stage. "Level_W01_S03" gives world 1 and stage 3. Contains matches anywhere, and
        // int.Parse throws if those characters are not digits.
        if (levelName.Contains("_W")) {
            worldIndex = int.Parse(levelName.Substring(7, 2));
        }
        if (levelName.Contains("_S")) {
            stageIndex = int.Parse(levelName.Substring(11, 2));
        }

        if (worldIndex == 1 && stageIndex == 1) {
            isFinish = false;
        }
    }

    public LevelDatas(string levelName, int worldIndex, int stageIndex) {
        this.levelName = levelName;
        maxScore = 0;
        maxStar = 0;
        stars = 0;
        score = 0;

        this.worldIndex = worldIndex;
        this.stageIndex = stageIndex;

        // Any other stage keeps isFinish false.
        if (stageIndex == 1) { // Last Level to unlock next world
            isFinish = true;
        }

    }

    public int worldIndex { get; protected set; }
    public int stageIndex { get; protected set; }

    public int Score {
        get { return score; }
    }

    public int Stars {
        get { return stars; }
    }

    public void AddScore(int addScore) {
        if (datasLocked) {
            return;
        }

        // Zero or negative amounts are ignored, so the run score never decreases here.
        if (addScore > 0) {
            score += addScore;
        }
    }

    public void AddStar() {
        if (datasLocked) {
            return;
        }

        // The run's stars are capped at 3.
        if (stars < 3) {
            stars++;
        }
    }
    
    public int MaxScore {
        get {
            return maxScore;
        }
    }

    public string LevelName {
        get {
            return levelName;
        }
    }

    public int MaxStar {
        get {
            return maxStar;
        }
    }

    public bool IsFinish {
        get {
            return isFinish;
        }
        set {
            isFinish = value;
        }
    }

    /// <summary>
    /// Either value beating its best is enough, e.g. score 120 against a best of 100 with fewer
    /// stars.
    /// </summary>
    internal bool IsBetter() {
        return score > maxScore || stars > maxStar;
    }

    public void ResetScore() {
        score = 0;
    }

    public void ResetStar() {
        stars = 0;
    }

    public void ResetMaxStar() {
        maxStar = 0;
    }

    public override string ToString() {
        return "Level : [ levelName=" + levelName + "; maxScore=" + maxScore + "; maxStar=" + maxStar + ";  ]";
    }

    internal void LockDatas() {
        datasLocked = true;
    }

    internal void UnLockDatas() {
        datasLocked = false;
    }

    /// <summary>
    /// Each best is kept independently, so best score and best stars may come from different runs.
    /// </summary>
    public void PrepareForSave() {
        if(score > maxScore) {
            maxScore = score;
        }

        if(stars > maxStar) {
            maxStar = stars;
        }
    }

    public void ResetAll() {
        maxScore = 0;
        maxStar = 0;
        stars = 0;
        score = 0;

        isFinish = false;
    }

    public bool IsUnlock() {
        LevelsManager.SceneInfos sceneInfos = GameSingleton<LevelsManager>.Instance.GetSceneInfosByName(levelName);

        // A nonzero star threshold takes priority, and SceneFinishNameToUnlock is then not
        // checked.
        if (sceneInfos.PlayerTotalStarToUnlock != 0) { // Search amount of star if exist
            if(PlayerDatas.Instance.TotalStar >= sceneInfos.PlayerTotalStarToUnlock) {
                return true;
            }
            return false;
        }
        else if(sceneInfos.SceneFinishNameToUnlock != null) { // Search Level's finish if exist
            // The level is unlocked once the named level is marked finished.
            return PlayerDatas.Instance.GetLevelsDataByLevelName(sceneInfos.SceneFinishNameToUnlock).IsFinish;
        }

        return true;
    }

    public int GetWorldIndex() {
        return worldIndex;
    }

    public int GetLevelIndexInWorld() {
        return stageIndex;
    }
}

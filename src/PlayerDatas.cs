/*
 * Creating the instance loads saved progress, merges it with the build's level list and subscribes
 * to level success and scene loads. Each scene load clears the current level's run score and
 * stars. A success that beats the stored record marks the level finished, prepares it and writes
 * the whole object. Lookups by level name create missing records, so any name asked for ends up in
 * the saved list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Player progress, kept as a lazily created singleton and saved whole through PersistenceUtil; fields
/// marked NonSerialized stay out of the file.
/// </summary>
[Serializable]
class PlayerDatas
{
    [NonSerialized]
    private static PlayerDatas instance;
    [NonSerialized]
    public const string FileName = "PlayerDatas.mld";
    /// <summary>
    /// Cached record for the active scene, kept out of the file and refreshed by getCurrentLevel
    /// when the scene name changes.
    /// </summary>
    [NonSerialized]
    private LevelDatas currentLevelDatas;

    /// <summary>
    /// Saved with the rest, but TotalStar recomputes it on every read.
    /// </summary>
    private int totalStar = 0;
    private List<LevelDatas> levels = new List<LevelDatas>();

    private PlayerDatas()
    {
        this.LoadFromFile();
        EventManager.levelSuccessEvent += LevelSucces;
        // The handler ignores the scene and mode and always acts on the active scene.
        SceneManager.sceneLoaded += (scene, mode) => LevelLoad();
    }

    public static PlayerDatas Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerDatas();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns null only for the menu. Any other unknown name gets a new record appended, which the
    /// next Save writes to disk. Matching is exact and case-sensitive.
    /// </summary>
    public LevelDatas GetLevelsDataByLevelName(string name)
    {
        if (name.Equals(LevelsManager.MENU_NAME))
        {
            return null;
        }
        foreach (LevelDatas ls in this.levels)
        {
            if (ls.LevelName.Equals(name))
            {
                return ls;
            }
        }
        LevelDatas newLevel = new LevelDatas(name);
        levels.Add(newLevel);
        return newLevel;
    }

    public List<LevelDatas> GetAllLevels()
    {
        return levels;
    }

    public LevelDatas getCurrentLevel()
    {
        if (currentLevelDatas == null || currentLevelDatas.LevelName != SceneManager.GetActiveScene().name)
        {
            currentLevelDatas = GetLevelsDataByLevelName(SceneManager.GetActiveScene().name);
        }
        return currentLevelDatas;
    }

    public void SaveIfBetterLevelStatistics(LevelDatas ls)
    {
        // On test si c'est mieux que ce qu'on a déjà.
        if (ls.IsBetter())
        {
            this.Save();
        }
    }

    private void LevelSucces()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("PlayerDatas - LevelSucces");
        }
        // IsBetter decides whether the run beats the stored record; only then is the level marked
        // finished and the file written.
        if(getCurrentLevel().IsBetter())
        {
            getCurrentLevel().IsFinish = true;
            getCurrentLevel().PrepareForSave();
            this.Save();
        }
    }

    /// <summary>
    /// The build's level list drives the result: saved progress is kept only for levels still
    /// listed in GameConstantes.Levels, in build order.
    /// </summary>
    private void LoadFromFile()
    {
        List<LevelDatas> levelsFromBuild = GetAllLevelInBuild();
        // A null result means no saved data came back, and the fresh build list is used unchanged.
        PlayerDatas savedPlayer = PersistenceUtil<PlayerDatas>.LoadOrDelete(PlayerDatas.FileName);
        if (savedPlayer != null)
        {
            foreach (LevelDatas lvlFromBuild  in levelsFromBuild)
            {
                LevelDatas mergeLvlDatas = lvlFromBuild;

                // Because the lookup appends a fresh record for an unknown name, it is null only
                // for the menu name. Either way the build level takes the record held by the saved
                // object.
                if (savedPlayer.GetLevelsDataByLevelName(lvlFromBuild.LevelName) != null)
                {
                    mergeLvlDatas = savedPlayer.GetLevelsDataByLevelName(lvlFromBuild.LevelName);
                }

                levels.Add(mergeLvlDatas);
            }
        } else
        {
            levels = levelsFromBuild;
        }
    }

    private void Save()
    {
        PersistenceUtil<PlayerDatas>.Save(this, FileName);
    }

    public void UnLockAll()
    {
        // Marks every level finished and writes the file once, after all are prepared.
        foreach (LevelDatas levelDatas in GetAllLevels())
        {
            levelDatas.IsFinish = true;
            levelDatas.PrepareForSave();
        }
        Save();
    }

    public override string ToString()
    {
        string str = string.Empty;
        foreach (LevelDatas ls in levels)
        {
            str += ls.ToString();
        }
        return "PlayerStatistics : [" + str + "]";
    }

    public void ResetAll()
    {
        // The file is deleted first, then every record is reset and a new file written. A save
        // therefore still exists afterwards, holding reset values.
        PersistenceUtil<PlayerDatas>.Delete(FileName);

        foreach (LevelDatas ls in levels)
        {
            ls.ResetAll();
        }
        Save();
    }

    public void LevelLoad()
    {
        // On the menu scene this is null, so only level scenes have their run score and stars
        // cleared.
        LevelDatas lvlDatas = getCurrentLevel();
        if (lvlDatas != null)
        {
            lvlDatas.ResetScore();
            lvlDatas.ResetStar();
        }
    }

    public int TotalStar
    {
        get
        {
            // Summed on each read, so resets and newly earned stars count at once.
            totalStar = 0;
            foreach (LevelDatas ls in levels)
            {
                totalStar += ls.MaxStar;
            }
            return totalStar;
        }
    }

    private List<LevelDatas> GetAllLevelInBuild()
    {
        List<LevelDatas> levelDatas = new List<LevelDatas>();
        foreach(string level in GameConstantes.Levels)
        {
            levelDatas.Add(new LevelDatas(level));
        }
        return levelDatas;
    }

    // If he was at last version 0.7 We need to update something
    public void UpdateFrom07Version()
    {
        // Runs only while the stored last-version value matches the string checked here. The key
        // is rewritten at the end, so the migration happens once.
        if (PlayerPrefs.HasKey(MenuBehavior.LAST_VERSION) && PlayerPrefs.GetString(MenuBehavior.LAST_VERSION).Equals("0.7"))
        {
            // Temporary Level Data
            LevelDatas tmpLvlDatas = new LevelDatas("Level_W01_S15");
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S15"), tmpLvlDatas);

            // Permutation Level 15 could now 16 and etc...
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S16"), GetLevelsDataByLevelName("Level_W01_S15"));
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S17"), GetLevelsDataByLevelName("Level_W01_S16"));
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S18"), GetLevelsDataByLevelName("Level_W01_S17"));
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S19"), GetLevelsDataByLevelName("Level_W01_S18"));
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S20"), GetLevelsDataByLevelName("Level_W01_S19"));
            this.CopyLevelDatas(GetLevelsDataByLevelName("Level_W01_S21"), GetLevelsDataByLevelName("Level_W01_S20"));
            this.CopyLevelDatas(tmpLvlDatas, GetLevelsDataByLevelName("Level_W01_S21"));

            // Adjusting
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S06"), 60, 85, 110);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S07"), 20, 50, 80);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S08"), 160, 200, 240);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S10"), 150, 185, 220);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S12"), 160, 205, 250);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S16"), 100, 150, 350);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S18"), 180, 200, 220);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S19"), 400, 450, 500);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S20"), 300, 475, 650);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S22"), 230, 270, 310);
            this.AdjustingScoreFrom07(GetLevelsDataByLevelName("Level_W01_S24"), 600, 700, 800);

            PlayerPrefs.SetString(MenuBehavior.LAST_VERSION, "1.0");
        }
    }

    private void AdjustingScoreFrom07(LevelDatas lvl, int oneStarScore, int twoStarScore, int threeStarScore)
    {
        // Each threshold reached adds one star independently, so a level gets at most three. Every
        // call writes the file.
        lvl.ResetMaxStar();
        if (lvl.MaxScore >= oneStarScore)
        {
            lvl.AddStar();
        }
        if (lvl.MaxScore >= twoStarScore)
        {
            lvl.AddStar();
        }
        if (lvl.MaxScore >= threeStarScore)
        {
            lvl.AddStar();
        }
        lvl.PrepareForSave();
        this.Save();
    }

    private void CopyLevelDatas(LevelDatas from, LevelDatas to)
    {
        // Rebuilds the target through its public operations: a reset, the source's best score, one
        // AddStar per source star and the finished flag. Each copy writes the file.
        to.ResetAll();
        to.AddScore(from.MaxScore);
        for (int i = 0; i < from.MaxStar; i++)
        {
            to.AddStar();
        }
        to.IsFinish = from.IsFinish;
        to.PrepareForSave();
        this.Save();
    }
}

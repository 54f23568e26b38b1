/*
 * Shows the failure screen. On Start it stops 2D physics, silences the music, plays the game-over
 * clip and freezes the camera. Each frame it then counts the shown score up along a curve over
 * that clip's length. The music comes back after the clip, or when the panel is disabled, which
 * also frees the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using static PhysicHelper;

public class FailPanel : MonoBehaviour 
{
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private GameObject missionHeight;

    [SerializeField]
    private AnimationCurve progressScoreCurve;


    LevelDatas levelDatas;
    /// <summary>
    /// The game-over clip length in seconds; the count-up curve is sampled over this span.
    /// </summary>
    float displayScoreDuration;


    float displayScoreTime;
    int shownScore;

    int progressScore;

    string localizedScoreText;
    /// <summary>
    /// Stays null unless the score is under the mission minimum, and concatenating null adds
    /// nothing to the label.
    /// </summary>
    string minimumScoreText;

	// Use this for initialization
	void Start ()
    {
        levelDatas = PlayerDatas.Instance.getCurrentLevel();
        localizedScoreText = LanguageManager.Instance.GetTextValue("Score");

        foreach(Rigidbody2D r in FindObjectsOfType<Rigidbody2D>())
        {
            r.Sleep();
        }

        if(SceneSingleton<WakeUpBehavior>.HasInstance)
        {
            Destroy(SceneSingleton<WakeUpBehavior>.Instance.gameObject);
        }

        GameSingleton<MusicManager>.Instance.Silent(0);
        SoundFXManager.PlayOneShot(SondFXConstantes.Instance.gameOver);

        if (levelDatas.Score < SceneSingleton<MissionsManager>.Instance.minimumScore)
        {
            minimumScoreText = " / " + SceneSingleton<MissionsManager>.Instance.minimumScore + "\n" + LanguageManager.Instance.GetTextValue("ScoreToLow");
        }

        if(SceneSingleton<MissionsManager>.Instance.maxHeightSuccess == true)
        {
            missionHeight.SetActive(false);
        }

        displayScoreDuration = SondFXConstantes.Instance.gameOver.length;
        // OnDisable also calls UnSilent, so music returns even if the panel closes before the clip
        // ends.
        Invoke("UnSilent", displayScoreDuration);

        CameraController.Instance.Freeze();
    }

    void Update()
    {
        DisplayScore();
    }

    void DisplayScore()
    {
        // A score of 0 never enters the count-up, because shownScore starts at 0, so the label is
        // written here instead.
        if (shownScore == levelDatas.Score)
        {
            if(levelDatas.Score == 0)
            {
                scoreText.text = localizedScoreText + "0" + minimumScoreText;
            }
            return;
        }

        displayScoreTime += Time.deltaTime;

        // The curve's output times the score, rounded up, gives the count. For example, score 50
        // and a curve value of 0.4 give ceil(20) = 20.
        progressScore = Mathf.CeilToInt((levelDatas.Score) * progressScoreCurve.Evaluate(displayScoreTime / displayScoreDuration));

        if (progressScore != shownScore)
        {
            SoundFXManager.PlayOneShot(SondFXConstantes.Instance.scorePop);
        }


        shownScore = progressScore;

        // Clamping stops a curve value above 1 from overshooting. Once the two are equal, the
        // early return ends the count-up.
        if(shownScore > levelDatas.Score)
        {
            shownScore = levelDatas.Score;
        }

        scoreText.text = localizedScoreText + shownScore.ToString() + minimumScoreText;
    }

    void OnDisable()
    {
        UnSilent();
        CameraController.Instance.Free();
    }


    void UnSilent()
    {
        GameSingleton<MusicManager>.Instance.UnSilent(0.5f);
    }
}

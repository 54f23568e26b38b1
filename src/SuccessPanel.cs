/*
 * Victory screen. Start stops 2D physics, silences the music, plays the victory clip and freezes
 * the camera. Each frame then counts the shown score up along a curve over four seconds and
 * reveals the earned stars one at a time. The music returns after the last earned star's clip, or
 * when the panel is disabled, which also frees the camera.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SuccessPanel : MonoBehaviour 
{
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Image stars;

    [SerializeField]
    private Sprite star1;
    bool star1Displayed = false;
    [SerializeField]
    private Sprite star2;
    bool star2Displayed = false;
    [SerializeField]
    private Sprite star3;
    bool star3Displayed = false;

    /// <summary>
    /// Seconds between star reveals: star n appears once displayStarsTime passes n times this
    /// value.
    /// </summary>
    float displayStarsSpeed = 0.75f;

    [SerializeField]
    private AnimationCurve progressScoreCurve;

    LevelDatas levelDatas;

    float displayStarsTime;


    float displayScoreDuration;
    float displayScoreTime;
    int shownScore;

    int progressScore;

    string localizedScoreText;

	// Use this for initialization
	void Start ()
    {
        levelDatas = PlayerDatas.Instance.getCurrentLevel();

        // Starting at -0.25 delays the reveals: star 1 appears after about 1 second, star 2 after
        // 1.75 and star 3 after 2.5.
        displayStarsTime = -0.25f;

        localizedScoreText = LanguageManager.Instance.GetTextValue("Score");
        
        foreach (Rigidbody2D r in FindObjectsOfType<Rigidbody2D>())
        {
            r.Sleep();
        }

        if (SceneSingleton<PhysicHelper.WakeUpBehavior>.HasInstance)
        {
            Destroy(SceneSingleton<PhysicHelper.WakeUpBehavior>.Instance.gameObject);
        }

        GameSingleton<MusicManager>.Instance.Silent(0);
        SoundFXManager.PlayOneShot(SondFXConstantes.Instance.victory);

        displayScoreDuration = 4f;

        CameraController.Instance.Freeze();
    }

    void Update()
    {
        DisplayScore();
        DisplayStars();
    }

	void DisplayScore()
	{
        // There is no zero case here, so a score of 0 leaves the label as it was.
        if (shownScore == levelDatas.Score)
            return;

        displayScoreTime += Time.deltaTime;

        // With the fixed 4-second duration, score 80 and a curve value of 0.5 at 2 seconds give
        // 40.
        progressScore = Mathf.CeilToInt((levelDatas.Score) * progressScoreCurve.Evaluate(displayScoreTime / displayScoreDuration));

        if(progressScore != shownScore)
        {
            SoundFXManager.PlayOneShot(SondFXConstantes.Instance.scorePop);
        }


        shownScore = progressScore;

        if(shownScore > levelDatas.Score)
        {
            shownScore = levelDatas.Score;
        }

        scoreText.text = localizedScoreText + shownScore.ToString();
	}

    void DisplayStars()
    {
        if(stars == null)
            return;

        // The highest star is checked first, and the else-if chain allows one reveal per frame.
        // Each flag stops a star from repeating.
        if (displayStarsTime > displayStarsSpeed * 3 && levelDatas.Stars == 3 && !star3Displayed)
        {
            SoundFXManager.PlayOneShot(SondFXConstantes.Instance.star3);
            stars.sprite = star3;
            star3Displayed = true;
            // Only the final earned star schedules UnSilent, after its clip plays. A level with 0
            // stars gets its music back only through OnDisable.
            Invoke("UnSilent", SondFXConstantes.Instance.star3.length);
        }
        else if((displayStarsTime > displayStarsSpeed * 2  && levelDatas.Stars >= 2  && !star2Displayed))
        {
            SoundFXManager.PlayOneShot(SondFXConstantes.Instance.star2);
            stars.sprite = star2;
            star2Displayed = true;

            if (levelDatas.Stars == 2)
            {
                Invoke("UnSilent", SondFXConstantes.Instance.star2.length);
            }

        }
        else if ((displayStarsTime > displayStarsSpeed && levelDatas.Stars >= 1 && !star1Displayed))
        {
            SoundFXManager.PlayOneShot(SondFXConstantes.Instance.star1);
            stars.sprite = star1;
            star1Displayed = true;

            if (levelDatas.Stars == 1)
            {
                Invoke("UnSilent", SondFXConstantes.Instance.star1.length);
            }

        }

        displayStarsTime += Time.deltaTime;

    }

    void OnDisable()
    {
        UnSilent();
        CameraController.Instance.Free();
    }

    void UnSilent()
    {
        GameSingleton<MusicManager>.Instance.UnSilent(1f);
    }

}

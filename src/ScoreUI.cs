/*
 * Animated in-level score bar. Update eases a displayed score toward the current level's score and
 * writes it to a label and to a slider scaled so that gold is full. When a medal threshold is
 * passed, that marker's handle turns into the gold star sprite. SetScoreTarget supplies the
 * thresholds and places the bronze and silver markers. scoreInProgress reports whether the count
 * is still moving.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI tmp;
    [SerializeField]
    private Slider scoreSlider;
    [SerializeField]
    private GameObject fill;

    LevelDatas levelDatas;

    public static ScoreUI Instance;

    float maxScore;

    [SerializeField]
    private Slider bronzeSlider;
    [SerializeField]
    private Slider silverSlider;
    [SerializeField]
    private Slider goldSlider;

    int bronze, silver, gold;

    bool bronzeSucces = false;
    bool silverSucces = false;
    bool goldSucces = false;

    public Slider ScoreSlider
    {
        get { return scoreSlider; }
    }

    public float progressScore
    {
        get;
        protected set;
    }

    public bool scoreInProgress
    {
        get;
        protected set;
    }


    public Sprite GoldStar;


    [ExecuteInEditMode]
	void Awake () 
	{
        tmp.text = "0";
        scoreSlider.value = 0;
        progressScore = 0;
        Instance = this;
        levelDatas = PlayerDatas.Instance.getCurrentLevel();
        fill.SetActive(false);
    }

    void Update()
    {
        if (progressScore < levelDatas.Score)
        {
            fill.SetActive(true);
            scoreInProgress = true;
            // Aiming 3 above the score lets the ease cross the score instead of only approaching
            // it; the check below then clamps. For example, from 0 toward score 50 with deltaTime
            // 0.02, Lerp(0, 53, 0.02) gives 1.06.
            progressScore = Mathf.Lerp(progressScore, (levelDatas.Score) + 3, Time.deltaTime);

            if(progressScore >= levelDatas.Score)
            {
                progressScore = levelDatas.Score;
            }

            int score = Mathf.CeilToInt(progressScore);
            tmp.text = score.ToString();
            scoreSlider.value = progressScore / maxScore;

            // Gold is checked first, and the else-if chain changes at most one handle per frame.
            if (!goldSucces && score >= gold)
            {
                ChangeHandle(goldSlider);
                goldSucces = true;
            }
            else if (!silverSucces && score >= silver)
            {
                ChangeHandle(silverSlider);
                silverSucces = true;
            }
            else if (!bronzeSucces && score >= bronze)
            {
                ChangeHandle(bronzeSlider);
                bronzeSucces = true;
            }
        }
        else
        {
            scoreInProgress = false;
        }
    }

    void ChangeHandle(Slider slider)
    {
        slider.handleRect.GetComponent<Image>().sprite = GoldStar;
    }

    public void SetScoreTarget(int bronze, int silver, int gold)
    {
        this.bronze = bronze;
        this.silver = silver;
        this.gold = gold;

        // Markers sit at fractions of gold: targets 100, 200 and 400 give 0.25, 0.5 and 1.
        this.bronzeSlider.value = (float)bronze / (float)gold;
        this.silverSlider.value = (float)silver / (float)gold;
        this.goldSlider.value = 1;

        maxScore = gold;
    }


}

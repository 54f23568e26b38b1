/*
 * Score label for a destroy mission. The label shows the score padded to the goal's digit count,
 * then a slash and the goal. It redraws only when the score rises, and it turns yellow on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDestroyUI : MonoBehaviour {

    [SerializeField]
    Text scoreUI;

    [SerializeField]
    Image imageUI;

    private int goal;
    private int currentScore;
    private int lastCurrentScore;
    private string format = "00";

    public int Goal
    {
        set
        {
            goal = value;
            // Uses one zero per digit of the goal. A goal of 12 gives "00", so a score of 7 shows
            // as "07/12".
            format = "";
            for(int i = 0; i< goal.ToString().Length; i++)
            {
                format += "0";
            }
        }
    }

    public int CurrentScore
    {
        set
        {
            currentScore = value;
        }
    }

    // Use this for initialization
    void Start () {
        // Starting at -1 makes the first frame draw even when the score is 0.
        lastCurrentScore = -1;

        if(scoreUI == null)
        {
            Debug.LogError("No scoreUI in missionUI !");
        }

        if(imageUI == null)
        {
            Debug.LogError("No imageUI in missionUI !");
        }

    }
	
	// Update is called once per frame
	void Update () {

        // Only increases trigger a redraw; a lower score is never shown.
        if (currentScore > lastCurrentScore)
        {
            scoreUI.text = (currentScore.ToString(format) + "/" + goal);
            lastCurrentScore = currentScore;
        }

	}

    // Execute on mission success.
    public void Success()
    {
        scoreUI.color = Color.yellow;
    }
}

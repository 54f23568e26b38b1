/*
 * Adds a fixed score to the current level when the attached Destructible breaks, and can pop the
 * score as a toast one unit above the object, tinted with scorePopColor or with the material's
 * colour. A score of zero disables the component before it subscribes.
 */
using UnityEngine;

public class AddScoreOnBroke : MonoBehaviour {
  [SerializeField]
  int score = 0;  
  [SerializeField]
  bool scorePop = false;
  [SerializeField]
  bool overrideColor = false;
  [SerializeField]
  Color scorePopColor;

  private Destructible destructilbe = null;

  public int Score {
    get {
      return score;
    }
  }

  public void Awake() {
    if (score == 0) {
      enabled = false;
      return;
    }
    destructilbe = GetComponent<Destructible>();
    // Without a Destructible nothing is subscribed, and the warning appears only in debug builds.
    if (destructilbe == null) {
      if (Debug.isDebugBuild) {
        Debug.LogWarning("Component is null. Did you forget to set the Component2D ?");
      }
      return;
    }
    destructilbe.onBrokeEvent += delegate(Destructible source) 
    {
      // Breaks that happen after the level is over add no score.
      if (MissionsManager.Instance.IsLevelOver) {
        return;
      }
      LevelDatas datas = PlayerDatas.Instance.getCurrentLevel();
      if (datas != null) {
        PlayerDatas.Instance.getCurrentLevel().AddScore(score);
        // Objects outside the level container's bounds get no toast, but their score still counts.
        if (scorePop && !LevelContainer.Instance.IsOutOfBounds(transform.position)) {
          Toast.Pop((Vector2)transform.position + Vector2.up, 2f, score.ToString(), (overrideColor) ? scorePopColor : destructilbe.materialProperties.Color);
        }
      } else {
        Debug.LogError("No level datas!");
        return;
      }
    };
  }
}

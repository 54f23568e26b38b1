/*
 * Loads the scene named Test on request, and destroys its own game object in Awake when the build
 * is not a debug build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadTestLevel : MonoBehaviour
{
    private void Awake()
    {
      if (!Debug.isDebugBuild) {
        Object.Destroy(this.gameObject);
        return;
      }
    }

    public void LoadTestScene()
    {
        SceneManager.LoadScene("Test");
    }


    private void Update()
    {
    }
}

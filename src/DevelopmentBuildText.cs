/*
 * Makes the Text colour sway from red to yellow and back, taking one second each way.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopmentBuildText : MonoBehaviour {

    Text t;

    private void Start()
    {
        t = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update () {
        t.color = Color.Lerp(Color.red, Color.yellow, Mathf.PingPong(Time.time, 1f));
    }
}

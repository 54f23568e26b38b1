/*
 * Creates init physics objects at start, then one more every time seconds for as long as the
 * smoothed frame rate stays at or above limitFPS. The running count is drawn at the top right.
 */
using System.Collections;
using UnityEngine;

public class Spawner : MonoBehaviour {

    public GameObject _gameObject;
    public int init;
    public float time;
    public float limitFPS;

    public int count = 0;

    float deltaTime = 0.0f;
    public float fps = 1000;
    // Use this for initialization
    void Start ()
    {
        for(int n = 0; n < init; n++)
        {
            Creat();
        }
       
        StartCoroutine(Spawn());
	}

    private void Update()
    {
        // Moving average of frame time with weight 0.1: an average of 0.016 and a frame of 0.026
        // give 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }


    private void OnGUI()
    {
        fps = 1.0f / deltaTime;

       

        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperRight;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);

      

        GUI.Label(rect, count + "", style);
    }


    private IEnumerator Spawn()
    {
        yield return new WaitForSeconds(time);
        Creat();
        // Once the rate falls below the limit, the chain ends and nothing restarts it. fps starts
        // at 1000, so early checks pass.
        if(fps >= limitFPS)
        {
            StartCoroutine(Spawn());
        }          
    }

    void Creat()
    {
        GameObject go = Instantiate(_gameObject, new Vector2(Random.Range(-29.0f, +29.0f), Random.Range(1.0f, 25.0f)), transform.rotation);
        // Random push with drag removed, so objects keep moving.
        go.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-100f, 100f), Random.Range(-100f, 100f)));
        go.GetComponent<Rigidbody2D>().drag = 0;
        go.GetComponent<Rigidbody2D>().angularDrag = 0;
        count++;
    }

}

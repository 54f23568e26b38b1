using UnityEngine;

/// <summary>
/// Keeps the body from spinning for its first half second, then lets physics rotate it freely.
/// </summary>
public class LinearDragStartFixed : MonoBehaviour
{
    SimpleTimer simpleTimer = new SimpleTimer(2f);

    // Use this for initialization
    void Awake()
    {
        GetComponent<Rigidbody2D>().freezeRotation = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (simpleTimer.IsTime())
        {
            // Set again every frame once the timer fires; harmless, as the value stays false.
            GetComponent<Rigidbody2D>().freezeRotation = false;
        }
    }
}

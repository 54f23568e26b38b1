/*
 * Three ways of computing the distance between two random points, each repeated 10000 times and
 * returning the last value; all give the same result.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private Vector2 firstPosition, secondPosition;

    private void Start()
    {
        // Random here already resolves to UnityEngine.Random, so both lines use the same
        // generator.
        firstPosition = new Vector2(Random.Range(-100f, 100f), Random.Range(-100f, 100f));
        secondPosition = new Vector2(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f));
    }

    private float Test1()
    {
        float magnitude = 0;
        for (int y = 0; y < 10000; y++)
        {
            magnitude = (firstPosition - secondPosition).magnitude;
        }
        return magnitude;
    }

    private float Test2()
    {
        float magnitude = 0;
        for (int y = 0; y < 10000; y++)
        {
            magnitude = Vector2.Distance(firstPosition, secondPosition);
        }
        return magnitude;
    }

    private float Test3()
    {
        float magnitude = 0;
        Vector2 vector;
        float sqrMagnitude;
        for (int y = 0; y < 10000; y++)
        {
            // Works on the float components directly, with no Vector2 subtraction or Distance
            // call.
            vector.x = this.firstPosition.x - this.secondPosition.x;
            vector.y = this.firstPosition.y - this.secondPosition.y;
            sqrMagnitude = vector.x * vector.x + vector.y * vector.y;
            magnitude = Mathf.Sqrt(sqrMagnitude);
        }
        return magnitude;
    }

    void Update()
    {
    }
}

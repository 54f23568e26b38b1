using UnityEngine;

/// <summary>
/// Sits on the camera (or a parent) and tells the parallax layers whether they follow it.
/// </summary>
public class ParallaxOption : MonoBehaviour
{
    public bool moveParallax = true;
}

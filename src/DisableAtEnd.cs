/*
 * Checks each frame and deactivates the game object once its particle system has stopped.
 */
using UnityEngine;

public class DisableAtEnd : MonoBehaviour
{
    ParticleSystem ps;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (ps.isStopped)
        {
            gameObject.SetActive(false);
        }
    }
}

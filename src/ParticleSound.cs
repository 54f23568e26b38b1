/*
 * Keeps the attached audio source at the effects volume every frame. It pauses and resumes the
 * source with the pause manager's events and unsubscribes when destroyed, so no handler outlives
 * the object.
 */
using UnityEngine;

public class ParticleSound : MonoBehaviour
{
    #region attributes
    AudioSource audioSource;
    #endregion

    #region Unity
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        PauseManager.onPause += OnPause;
        PauseManager.onResume += OnResume;
    }

    void Update()
    {
        audioSource.volume = SoundFXManager.Volume;
    }

    void OnDestroy()
    {
        PauseManager.onPause -= OnPause;
        PauseManager.onResume -= OnResume;
    }
    #endregion

    #region private
    void OnPause()
    {
        audioSource.Pause();
    }

    void OnResume()
    {
        audioSource.UnPause();
    }
    #endregion


}

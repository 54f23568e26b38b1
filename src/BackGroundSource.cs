/*
 * Asks the shared music manager, at scene start, to play this object's clip and fade over
 * fadeSpeed.
 */
using UnityEngine;

public class BackGroundSource : MonoBehaviour
{
    #region inspector
    [SerializeField]
    private AudioClip music;
    [SerializeField]
    private float fadeSpeed = 1f;
    #endregion

    private void Start()
    {
        GameSingleton<MusicManager>.Instance.PlayBackground(music, fadeSpeed);
    }
}

/*
 * Binds two sliders to the music and effects volumes through the managers' static Volume
 * properties, which clamp and save the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSoundsVolume : MonoBehaviour
{
    #region inspector
    [SerializeField]
    private Slider sliderMusic;
    [SerializeField]
    private Slider sliderFX;
    #endregion

    #region Unity
    void Awake()
    {
        sliderMusic.onValueChanged.AddListener( (value) =>
        {
            MusicManager.Volume = value;
        } );

        sliderFX.onValueChanged.AddListener((value) =>
        {
            SoundFXManager.Volume = value;
        });
    }

    void OnEnable()
    {
        // Refreshes the sliders each time the panel opens; a changed value raises onValueChanged
        // and writes the same volume back.
        sliderMusic.value = MusicManager.Volume;
        sliderFX.value = SoundFXManager.Volume;
    }
    #endregion
}

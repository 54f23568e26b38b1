/*
 * Plays the configured clip through the effects manager when the attached Button is clicked.
 * Without a Button, it plays whenever the Toggle changes in either direction; with neither,
 * nothing is hooked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySoundOnClick : MonoBehaviour
{
    public AudioClip sound;

	void Start ()
    {
        Button button = GetComponent<Button>();
        if(button != null)
        {
            button.onClick.AddListener(() =>
            {
                SoundFXManager.PlayOneShot(sound);
            });
            return;
        }
        Toggle toggle = GetComponent<Toggle>();
        if(toggle != null)
        {
            toggle.onValueChanged.AddListener((newValue) =>
            {
                SoundFXManager.PlayOneShot(sound);
            });
            return;
        }
	}
}

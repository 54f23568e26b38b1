/*
 * One tutorial step that turns configured GameObjects on or off when the step is enabled or
 * disabled. The static HasActive flag records whether a tutorial is running. OnlyOnce steps
 * deactivate themselves if PlayerPrefs already holds the key for the current scene. That key is
 * written when a step that is both final and only-once gets disabled.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Tuto : MonoBehaviour
{
    public static bool HasActive { get; protected set; }

    public enum WHEN
    {
        OnEnable,
        OnDisable
    }
    [Serializable]
    public class ChangeActivation
    {
        public bool activation;

        public WHEN WHEN;

        public GameObject gameObject;
    }

    [SerializeField]
    private ChangeActivation[] Actions;

    [SerializeField]
    private bool IsFinal;

    [SerializeField]
    private bool OnlyOnce;

    private void OnEnable()
    {
        if (OnlyOnce)
        {
            // Only the key's presence is checked; the stored value is never read.
            if (PlayerPrefs.HasKey("TUTO_" + SceneManager.GetActiveScene().name))
            {
                this.gameObject.SetActive(false);
                return;
            }
        }

        foreach (var action in Actions)
        {
            if (action.WHEN == Tuto.WHEN.OnEnable)
            {
                action.gameObject.SetActive(action.activation);
            }
        }
        HasActive = true;
    }

    private void OnDisable()
    {
        foreach (var action in Actions)
        {
            if (action.WHEN == Tuto.WHEN.OnDisable)
            {
                action.gameObject.SetActive(action.activation);
            }
        }

        // Only the final step clears HasActive, so disabling an intermediate step leaves it true
        // for the next step.
        if (IsFinal)
        {
            HasActive = false;
        }

        if (IsFinal && OnlyOnce)
        {
            PlayerPrefs.SetString("TUTO_" + SceneManager.GetActiveScene().name, string.Empty);
        }
    }

    /// <summary>
    /// Destroying any Tuto clears the flag.
    /// </summary>
    private void OnDestroy()
    {
        HasActive = false;
    }
}

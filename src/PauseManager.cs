/*
 * Pause sets Time.timeScale to 0 and raises onPause; Resume restores 1 and raises onResume.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PauseManager {

    public delegate void OnPause();

    public static event OnPause onPause;

    public delegate void OnResume();

    public static event OnResume onResume;

    static bool sceneLoadedTrigger = false;

    public static void Pause() {
        if (!sceneLoadedTrigger) {
            sceneLoadedTrigger = true;
            // The flag keeps this to one subscription, so each later scene load resumes the game
            // exactly once.
            SceneManager.sceneLoaded += delegate (Scene s, LoadSceneMode lm) { Resume(); };
        }

        Time.timeScale = 0;

        if (onPause != null) {
            onPause();
        }
    }

    public static void Resume() {
        Time.timeScale = 1;

        if (onResume != null) {
            onResume();
        }
    }
}

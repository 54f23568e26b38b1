/*
 * Modal quit dialog. Enabling it pauses the game and the music and hides every other active child
 * of the root. Disabling it re-shows exactly those children and resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LeaveGamePanel : MonoBehaviour
{
    private List<GameObject> activeBefore = new List<GameObject>();

    void OnEnable()
    {
        PauseManager.Pause();
        MusicManager.Pause();

        // Only children that are active at enable time are recorded, so ones already hidden stay
        // hidden when the dialog closes.
        activeBefore.Clear();
        for (int i = 0; i < transform.root.childCount; i++)
        {
            if(transform.root.GetChild(i) != transform && transform.root.GetChild(i).gameObject.activeInHierarchy)
            {
                activeBefore.Add(transform.root.GetChild(i).gameObject);
                transform.root.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        foreach (GameObject go in activeBefore)
            go.SetActive(true);


        PauseManager.Resume();
        MusicManager.Resume();
    }

    public void LeaveGame()
    {
        Application.Quit();
    }
}

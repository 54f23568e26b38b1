/*
 * Mission won by destroying enough targets. Start collects the Destructible components under the
 * listed objects, skipping Walls, and can add a score UI under the scene's "MissionsUI" object.
 * Each Check counts tracked components that are no longer active and enabled. It succeeds once
 * that count reaches minimumToDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionDestroy : AbstractMission
{
    [SerializeField]
    List<GameObject> objectToDestroy;

    [SerializeField]
    GameObject MissionDestroyUI;

    // UI
    public bool showMissionUI;
    MissionDestroyUI missionUI;

    [SerializeField]
    int minimumToDestroy;
    int objectDestroyed;

    List<Destructible> componentToDestroy = new List<Destructible>();

    public override void Start()
    {
        // On recupère tous les composants des GameObjet à détruire. Une fois tous les composants détruire -> mission terminé.
        if (objectToDestroy != null)
        {
            foreach (GameObject child in objectToDestroy)
            {
                // Children are included, so one listed object can hold several targets.
                foreach (Destructible c in child.GetComponentsInChildren<Destructible>())
                {
                    // LES WALL NE S'AJOUTE PAS A LA LISTE. 
                    if (c.GetType() != typeof(Wall))
                        componentToDestroy.Add(c);
                }
            }
        }
        else
        {
            Debug.LogWarning("This mission 'destroy' has no game objet to destroy !");
        }


        // On recupère le gameObjet MissionsUI de la scene - Parent de tous les UI de mission
        if (showMissionUI)
        {
            GameObject missionsUI = GameObject.Find("MissionsUI");

            if (missionsUI == null)
            {
                Debug.LogWarning("missionsUI not found !");
            }
            else
            {
                GameObject gameObject = GameObject.Instantiate(MissionDestroyUI);
                gameObject.transform.SetParent(missionsUI.transform, false);
                missionUI = gameObject.GetComponent<MissionDestroyUI>();
            }
        }

        if (missionUI != null)
        {
            missionUI.Goal = minimumToDestroy;
            missionUI.CurrentScore = objectDestroyed;
        }
    }

    public override void Check()
    {

        // Iterates over a copy so that destroyed components can be removed from the real list
        // inside the loop.
        List<Destructible> tempComponent = new List<Destructible>(componentToDestroy);
        foreach (Destructible c in tempComponent)
        {
            if (!c.isActiveAndEnabled)
            {
                objectDestroyed++;
                // Removing the component ensures it is counted only once. With 5 tracked and a
                // minimum of 3, the third disabled component ends the mission.
                componentToDestroy.Remove(c);
            }
        }

        // Mission terminer
        if (objectDestroyed >= minimumToDestroy)
        {
            isSuccess = true;
            isOver = true;
            if (missionUI != null)
            {
                missionUI.Success();
            }
        }

        // Affichage UI
        if (missionUI != null)
        {
            missionUI.CurrentScore = objectDestroyed;
        }

    }

    public override void Reward()
    {
        base.Reward();
        if (missionUI != null)
        {
            missionUI.Success();
        }
    }

}

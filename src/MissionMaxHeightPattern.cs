/*
 * Mission won by keeping every destructible below a height. Each Update first recomputes
 * CurrentMaxHeight as the highest top among Destructible.DefaultInGame and then lets the current
 * state compare it with maxHeight. The constructor starts in the process state, loads the height
 * graphic from Resources and publishes itself as the static Instance.
 */
using UnityEngine;

public class MissionMaxHeightPattern : AbstractMissionPattern
{
    public float maxHeight { get; protected set; }
    public static MissionMaxHeightPattern Instance { get; protected set; }
    public float CurrentMaxHeight { get; private set; }

    MissionHeightGraphic missionUI;

    // PUBLIC

    public MissionMaxHeightPattern(float maxHeight, bool mandatory)
    {
        if (Debug.isDebugBuild) Debug.Log("MissionMaxHeightPattern - MissionMaxHeightPattern(" + maxHeight + ", " + mandatory + ")");

        currentState = new MissionMaxHeightOnProcessState(this);
        this.mandatory = mandatory;
        this.maxHeight = maxHeight;

        InitUI(maxHeight);

        // ON PEUT DONC AVOIR QUE UNE MISSION DE CE TYPE PAR NIVEAU
        Instance = this;
    }

    void InitUI(float maxHeight)
    {
        missionUI = (Object.Instantiate(Resources.Load("MissionHeightGraphic") as GameObject)).GetComponent<MissionHeightGraphic>();
        missionUI.Target = maxHeight;
    }

    public override void Update()
    {
        // With no destructibles, the height stays at -1000, which is below any normal target.
        CurrentMaxHeight = -1000;
        for (int i = 0; i < Destructible.DefaultInGame.Count; i++)
        {
            Destructible item = Destructible.DefaultInGame[i];

            if (item.colliders2D.Length > 0)
            {
                for (int j = 0; j < item.colliders2D.Length; j++)
                {
                    Collider2D c = item.colliders2D[j];
                    bool active = c.enabled;
                    // Each collider is enabled briefly so its bounds can be read, and its enabled
                    // flag is restored afterwards.
                    c.enabled = true;
                    // A box collider's edge radius extends past its box, so it is added to the
                    // top.
                    float max = c.bounds.max.y + (c is BoxCollider2D ? (((BoxCollider2D)c).edgeRadius) : 0);
                    if (max > CurrentMaxHeight)
                    {
                        CurrentMaxHeight = max;
                    }
                    c.enabled = active;
                }
            }
            else if (item.transform.position.y > CurrentMaxHeight)
            {
                // Objects without colliders count by their position.
                CurrentMaxHeight = item.transform.position.y;
            }
        }

        // The state runs after the height has been refreshed, so it compares against this frame's
        // value.
        base.Update();
    }
}

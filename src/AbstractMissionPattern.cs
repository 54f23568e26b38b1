/*
 * Base for a mission driven by a swappable state; Update and IsSuccess both delegate to
 * currentState.
 */
using UnityEngine;

public abstract class AbstractMissionPattern
{

    public IMissionState currentState;

    virtual public void Update()
    {
        currentState.UpdateState();
    }

    public bool IsSuccess()
    {
        return currentState.IsSuccess();
    }

    public bool mandatory { get; protected set; }
}

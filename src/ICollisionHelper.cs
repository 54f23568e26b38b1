using UnityEngine;

/// <summary>
/// Shares a body's last velocity with PhysicHelper, keyed by its game object's instance id.
/// </summary>
public interface ICollisionHelper
{
    Vector2 GetLastVelocity();
    int GetGameObjectInstanceID();
}

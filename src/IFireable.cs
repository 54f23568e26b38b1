using UnityEngine;

/// <summary>
/// Anything fire can reach: it takes fire damage, tells whether it burns, and gives its transform
/// for distance checks.
/// </summary>
public interface IFireable
{
    void ReceiveFire(float damage);
    bool IsOnFire();
    Transform GetTransform();
}

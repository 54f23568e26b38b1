/*
 * Pushes rigidbodies around a point with an explosion force through GameUtil.AddExplosionForce,
 * checking every collider that overlaps the circle on any layer.
 */
using UnityEngine;

[System.Serializable]
public class ShockWave
{
    [SerializeField]
    private float force;
    [SerializeField]
    private float range;
    [SerializeField]
    protected bool enabled = true;

    public void Apply(Vector2 position)
    {
        if (!enabled || force == 0 || range == 0)
            return;

        Collider2D[] cols = Physics2D.OverlapCircleAll(position, range);
        // The loop runs per collider, so a body with several colliders in range is pushed once for
        // each of them.
        for (int i = 0; i < cols.Length; ++i)
        {
            Rigidbody2D r2d = cols[i].GetComponent<Rigidbody2D>();
            if (r2d != null)
            {
                // A kinematic body passes the push to the nearest Rigidbody2D above it, if that one
                // is not kinematic.
                if (!r2d.isKinematic)
                {
                    GameUtil.AddExplosionForce(r2d, force, position, range);
                }
                else
                {
                    // GetComponentInParent starts at the parent itself and climbs, so it finds the
                    // closest body above.
                    Rigidbody2D parent = r2d.transform.parent != null ? r2d.transform.parent.GetComponentInParent<Rigidbody2D>() : null;
                    if (parent != null && !parent.isKinematic)
                    {
                        GameUtil.AddExplosionForce(parent, force, position, range);
                    }
                }
            }
        }
    }
}

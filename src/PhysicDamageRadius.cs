/*
 * Explosion damage that weakens through anything in the way. Destructibles in range are moved to
 * layer 31 with their colliders turned on, so linecasts using mask int.MinValue, which is bit 31
 * alone, see only them. For each breakable target, the force comes from the distance between the
 * source collider and the target, minus the resistance of every destructible the path crosses.
 * Damage is queued and applied only after layers, colliders and scales are put back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PhysicDamageRadius
{
    [SerializeField]
    protected float damage;
    [SerializeField]
    protected float range;
    protected bool ignoreMinimumDamage;
    [SerializeField]
    protected bool enabled = true;
    public float Range { get { return range; } }
    public virtual void Apply(Vector2 position, Collider2D collider)
    {
        if (!enabled || damage == 0 || range == 0)
            return;
        List<Destructible> destructibles = GameUtil.FindDestructibleInRadius(position, range,
                                                            false, 
                                                            new[] { Component2DType.DEFAULT , Component2DType.STRUCTURE_STUFF});
        // Colliders that were off are listed so they can be turned off again once all linecasts
        // are done.
        List<Collider2D> colliderRayToDeactivate = new List<Collider2D>();
        for (int i = 0; i < destructibles.Count; i++)
        {
            destructibles[i].gameObject.layer = 31;
            Collider2D col = destructibles[i].collider2D;
            if (col != null)
            {
                if (!col.enabled)
                {
                    colliderRayToDeactivate.Add(col);
                }
                col.enabled = true;

            }
        }
        Vector3 sourceScale = Vector3.one;
        if (collider != null)
        {
            sourceScale = collider.gameObject.transform.localScale;
            // The source collider is shrunk by 5% for the whole pass and restored at the end. Each
            // target is shrunk the same way only during its own check.
            collider.gameObject.transform.localScale *= 0.95f;
        }
        List<AfterDamage> afterDamage = new List<AfterDamage>();
        for (int i = 0; i < destructibles.Count; ++i)
        {
            Destructible target = destructibles[i];

            if (!target.IsBreakable) continue;

            Vector3 targetCenter = target.transform.position;
            Vector3 targetScale = target.transform.localScale;
            target.transform.localScale *= 0.95f;
            Vector2 pointA, pointB;
            // With both colliders present, the closest points between them are used. Otherwise the
            // path runs from the explosion point to the target's position.
            if (target.collider2D != null && collider != null)
            {
                ColliderDistance2D dist = target.collider2D.Distance(collider);
                pointA = dist.pointA;
                pointB = dist.pointB;
            }
            else
            {
                pointA = position;
                pointB = target.transform.position;
            }
            float forceWithoutLineCast = GameUtil.CalculateExplosionForce(pointA, damage, pointB, range);
            float force = forceWithoutLineCast;
            // The target's own colliders are disabled so its linecast does not count the target as
            // a blocker, and each goes back to the state it had.
            bool[] wasEnabled = new bool[target.colliders2D.Length];
            for (int k = 0; k < target.colliders2D.Length; ++k)
            {
                wasEnabled[k] = target.colliders2D[k].enabled;
                target.colliders2D[k].enabled = false;
            }
            // hits is a static 20-slot buffer shared by all instances, so at most 20 crossings are
            // counted per linecast.
            int count = Physics2D.LinecastNonAlloc(pointA, pointB, hits, int.MinValue);
            force = CalculateDamageWithLineCast(force, count);

            // If resistance drives the surface path below zero, the centre path from position to
            // targetCenter (taken before scaling) is tried and its result used instead. A ground hit
            // gives exactly 0 and is not retried.
            if (count > 0 && force < 0)
            {
                count = Physics2D.LinecastNonAlloc(position, targetCenter, hits, int.MinValue);
                force = CalculateDamageWithLineCast(forceWithoutLineCast, count);
            }
            for (int k = 0; k < target.colliders2D.Length; ++k)
            {
                target.colliders2D[k].enabled = wasEnabled[k];
            }



            if (force > 0)
            {
                // Damage waits until every target has been checked and the scene state has been
                // put back.
                afterDamage.Add(new AfterDamage(target, force));
            }
            target.transform.localScale = targetScale;
        }
        for (int i = 0; i < colliderRayToDeactivate.Count; ++i)
        {
            colliderRayToDeactivate[i].enabled = false;
        }
        for (int i = 0; i < destructibles.Count; i++)
        {
            destructibles[i].gameObject.layer = 0;
        }
        // This runs only after the layers are back to 0 and the listed colliders are off again.
        for (int i=0;i< afterDamage.Count;++i)
        {
            afterDamage[i].Apply();
        }

        if (collider != null)
        {
            collider.gameObject.transform.localScale = sourceScale;
        }
    }

    private class AfterDamage
    {
        private Destructible d;
        private float damage;

        public AfterDamage(Destructible d, float damage)
        {
            this.d = d;
            this.damage = damage;
        }

        public void Apply()
        {
            d.ApplyDamage(damage);
        }
    }

    private float CalculateDamageWithLineCast(float damageReceived, int hitsCount)
    {
        // Subtracts the positive resistance of each Destructible crossed, in hit order. Force 10
        // through resistances 4 and 3 leaves 3; through a resistance of 12 it drops to -2 and the
        // loop stops.
        for (int i = 0; i < hitsCount; ++i)
        {
            if(hits[i].transform.CompareTag(Ground.Tag))
            {
                damageReceived = 0;
                break;
            }
            Destructible other = hits[i].transform.GetComponent<Destructible>();
            if (other != null)
            {
                if (other.currentResistance > 0)
                {
                    damageReceived -= other.currentResistance;
                }
            }
            if (damageReceived <= 0)
            {
                break;
            }
        }
        return damageReceived;
    }
    static RaycastHit2D[] hits = new RaycastHit2D[20];
}

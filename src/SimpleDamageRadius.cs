/*
 * Deals a fixed damage to each destructible in range of a point, passing the caller's
 * ignoreMinimumDamage flag through.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class SimpleDamageRadius
{
    [SerializeField]
    private float damage;
    [SerializeField]
    private float range;


    public virtual void Apply(Vector2 position, bool ignoreMinimumDamage)
    {
        List<Destructible> destructibles = GameUtil.FindDestructibleInRadius(position, range, true);
        // Looping over an array copy keeps later changes to the returned list out of the loop.
        Destructible[] dests = destructibles.ToArray();
        for (int i = 0; i < dests.Length; ++i)
        {
            dests[i].ApplyDamage(damage, ignoreMinimumDamage);
        }
    }
}

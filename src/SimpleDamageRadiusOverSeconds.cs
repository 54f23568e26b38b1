/*
 * Damage over time in a radius. Apply stores the centre and the per-tick damage and starts a
 * timer; the owner must then call Update each frame. Apply has to come first, since timer is null
 * until then.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SimpleDamageRadiusOverSeconds
{
    [SerializeField]
    private float totalDamage;
    [SerializeField]
    private float duration;
    [SerializeField]
    private float frequency;
    [SerializeField]
    private float range;


    private SimpleTimer timer;
    private Vector2 position;
    private bool ignoreMinimumDamage;
    private float simpleDamage;

    public void Apply(Vector2 position, bool ignoreMinimumDamage)
    {
        this.position = position;
        this.ignoreMinimumDamage = ignoreMinimumDamage;
        // Splits totalDamage over duration times frequency ticks: 100 over a duration of 2 at
        // frequency 5 gives 10 per tick.
        simpleDamage = totalDamage / (duration * frequency);

        timer = new SimpleTimer(frequency);
    }

    public void Update()
    {
        // At most one tick a frame; IsTime keeps the overshoot, so later frames catch up.
        if(timer.IsTime())
        {
            DoSimpleDamage();
        }
    }
    private void DoSimpleDamage()
    {
        List<Destructible> destructibles = GameUtil.FindDestructibleInRadius(position, range, true);
        Destructible[] dests = destructibles.ToArray();
        for (int i = 0; i < dests.Length; ++i)
        {
            dests[i].ApplyDamage(simpleDamage, ignoreMinimumDamage);
        }
    }

}

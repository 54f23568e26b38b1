/*
 * Collects fire particle systems handed back by burning objects and, each frame, deactivates and
 * forgets those that are inactive or have no particles left.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireEffectManager : GameSingleton<FireEffectManager>
{
    private List<ParticleSystem> effects = new List<ParticleSystem>();

    public void Recycle(ParticleSystem ps)
    {
        effects.Add(ps);
    }

    public void Update()
    {
        // Walks backwards so removals don't shift entries still to be visited.
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            var ps = effects[i];

            // A fire effect destroyed with its scene is only dropped from the list.
            if (ps == null)
            {
                effects.RemoveAt(i);
            }
            else if (!ps.gameObject.activeInHierarchy || ps.particleCount == 0)
            {
                ps.gameObject.SetActive(false);
                effects.Remove(ps);
            }
        }
    }
}

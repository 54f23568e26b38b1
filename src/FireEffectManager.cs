using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds fire particle systems after their owner stops burning and deactivates each once it has no
/// particles or is already inactive.
/// </summary>
public class FireEffectManager : GameSingleton<FireEffectManager>
{
    private List<ParticleSystem> list = new List<ParticleSystem>();

    public void Recycle(ParticleSystem ps)
    {
        list.Add(ps);
    }

    public void Update()
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            var ps = list[i];

            // A fire effect destroyed with its scene is only dropped from the list.
            if (ps == null)
            {
                list.RemoveAt(i);
            }
            else if (!ps.gameObject.activeInHierarchy || ps.particleCount == 0)
            {
                ps.gameObject.SetActive(false);
                list.Remove(ps);
            }
        }
    }
}

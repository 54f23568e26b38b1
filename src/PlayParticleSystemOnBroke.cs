/*
 * On break, spawns a pooled copy of each listed particle system at this object's position and
 * rotation, unless the broken object has PlayBrokeParticle turned off. The Destructible must be
 * assigned in the inspector: without it Awake logs an error and never subscribes, while an
 * unbreakable target or an empty list only draws a warning.
 */
using UnityEngine;

[RequireComponent(typeof(Destructible))]
public class PlayParticleSystemOnBroke : MonoBehaviour
{
    [SerializeField]
    private Destructible component2D;

    [SerializeField]
    private ParticleSystem[] paritcleSystemList;
    

    void Awake()
    {
        if (component2D == null)
        {
            Debug.LogError("PlayParticleSystemOnBroke - component2D is null");
            return;
        }

        if (!component2D.IsBreakable)
        {
            Debug.LogWarning("PlayParticleSystemOnBroke - this component2D is not breakable");
        }

        if (paritcleSystemList == null || paritcleSystemList.Length == 0)
        {
            Debug.LogWarning("PlayParticleSystemOnBroke - paritcleSystemList is null or empty");
        }

        component2D.onBrokeEvent += PlayParticleSystem;
    }

    private void PlayParticleSystem(Destructible component2D)
    {
        if (!component2D.PlayBrokeParticle)
        {
            return;
        }

        for (ushort i = 0; i < paritcleSystemList.Length; i++)
        {
            GameSingleton<SimplePoolManager>.Instance.Spawn(paritcleSystemList[i].gameObject,
                gameObject.transform.position,
                gameObject.transform.rotation);
        }
    }
}

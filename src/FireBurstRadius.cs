/*
 * Applies the same fire amount, burst, to every fireable within range of a point. It does nothing
 * when disabled or when burst or range is zero.
 */
using UnityEngine;

[System.Serializable]
public class FireBurstRadius
{
    [SerializeField]
    protected float burst;
    [SerializeField]
    protected float range;
    [SerializeField]
    protected bool enabled = true;

    public virtual void Apply(Vector2 position)
    {
        if (!enabled || burst == 0 || range == 0)
            return;


        var fireables = GameUtil.FindFireableInRadius(position, range);
        for (int i = 0; i < fireables.Count; ++i)
        {
            fireables[i].ReceiveFire(burst);
        }
    }
}

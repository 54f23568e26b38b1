/*
 * Tracks whether an object is burning and keeps two shared tallies in FireUtil in step with it: an
 * enabled instance that is not burning sits in FireUtil.Fireables, while a burning one is counted
 * in FireUtil.OnFireCount instead. ReceiveFire and Extinguish move it between those states, and
 * the enable, disable and destroy callbacks add or undo its share.
 */
using UnityEngine;

public abstract class AbstractFireableBehaviour : MonoBehaviour, IFireable
{
    public bool HasFuel = true;

    public bool OnFire { get; private set; }

    public virtual void ReceiveFire(float burst)
    {
        // The guard keeps a repeated ignition from counting the same object twice.
        if (!this.OnFire)
        {
            this.OnFire = true;
            FireUtil.OnFireCount++;
            FireUtil.Fireables.Remove(this);
        }
    }

    public virtual void Extinguish()
    {
        if (this.OnFire)
        {
            FireUtil.OnFireCount--;
            this.OnFire = false;
            FireUtil.Fireables.Add(this);
        }
    }

    protected virtual void OnEnable()
    {
        this.OnFire = false;
        FireUtil.Fireables.Add(this);
    }

    protected virtual void OnDisable()
    {
        if (this.OnFire)
        {
            FireUtil.OnFireCount--;
        }
        else
        {
            FireUtil.Fireables.Remove(this);
        }

        this.OnFire = false;
    }

    protected virtual void OnDestroy()
    {
        if (OnFire)
        {
            FireUtil.OnFireCount--;
        }

        if (FireUtil.Fireables.Contains(this))
        {
            FireUtil.Fireables.Remove(this);
        }
    }

    public bool IsOnFire()
    {
        return this.OnFire;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    void OnDrawGizmos()
    {
        if (this.OnFire)
        {
            Gizmos.DrawIcon(this.transform.position, "fire.png", true);
        }
    }
}

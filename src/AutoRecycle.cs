/*
 * On disable, returns the object to the pool named like it minus "(Clone)". The lookup is retried
 * until a pool is found, and with no such pool nothing happens.
 */
using UnityEngine;

public class AutoRecycle : MonoBehaviour
{
    private SimplePoolManager.Pool pool;

    virtual public void OnDisable()
    {
        if (this.pool == null)
        {
            this.pool = GameSingleton<SimplePoolManager>.Instance.GetPool(this.gameObject.name.Replace("(Clone)", string.Empty));
        }
        if (this.pool != null)
        {
            this.pool.Recycle(gameObject);
        }
    }
}

/*
 * On Start, spawns each entry's Quantity of instances through the pool manager, deactivates them,
 * and then destroys its own object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolPreloader : MonoBehaviour {

    [System.Serializable]
    public class PoolPreload
    {
        public GameObject GameObject;
        public uint Quantity;

        private List<GameObject> instancied = new List<GameObject>();

        public void Preload()
        {
            for (int i = 0; i < this.Quantity; i++)
            {
                this.instancied.Add(GameSingleton<SimplePoolManager>.Instance.Spawn(this.GameObject));
            }

            // All spawns happen before any deactivation. If a prefab carries AutoRecycle,
            // disabling inside the first loop would return it to idle, and the next Spawn would
            // hand back the same object.
            foreach (GameObject inst in this.instancied)
            {
                inst.SetActive(false);
            }
        }
    }

    public List<PoolPreload> preload;

    private void Start()
    {
        foreach(PoolPreload pp in this.preload)
        {
            pp.Preload();
        }
        Destroy(this.gameObject);
    }
}

/*
 * Persistent pool manager that keeps one pool per prefab name. Spawn pops an idle object or
 * instantiates a new one under a per-pool container below the manager. AutoRecycle pushes objects
 * back when they are disabled, and RecycleAll disables every AutoRecycle object to trigger that.
 * CleanBeforeLoadScene pulls idle objects back under their containers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimplePoolManager : GameSingleton<SimplePoolManager>
{

    /// <summary>
    /// Set during the manager's Awake; pools created later parent their containers here.
    /// </summary>
    public static Transform Container { get; private set; }

    private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

    public GameObject Spawn(GameObject prefab)
    {
        return this.GetPool(prefab).Spawn();
    }

    public GameObject Spawn(GameObject prefab, Vector2 position)
    {
        return this.GetPool(prefab).Spawn(position);
    }

    public GameObject Spawn(GameObject prefab, Vector2 position, Quaternion rotation)
    {
        return this.GetPool(prefab).Spawn(position, rotation);
    }

    // Recycle all object
    public void RecycleAll()
    {
        // Only disables the objects; the return to idle happens in each object's
        // AutoRecycle.OnDisable.
        foreach (AutoRecycle recyble in FindObjectsOfType<AutoRecycle>())
        {
            recyble.gameObject.SetActive(false);
        }
    }

    public void CleanBeforeLoadScene()
    {
        foreach (Pool pool in this.pools.Values)
        {
            pool.CleanBeforeLoadScene();
        }
    }

    protected override void InitSingleton()
    {
        base.InitSingleton();
        SimplePoolManager.Container = this.gameObject.transform;
    }

    public Pool GetPool(GameObject prefab)
    {
        Pool pool = null;

        // Keyed by prefab name, so two prefabs with the same name share one pool. Clones are named
        // after the prefab plus "(Clone)", which is how AutoRecycle finds this entry again.
        if (!this.pools.TryGetValue(prefab.name, out pool))
        {
            pool = new Pool(prefab);
            this.pools.Add(prefab.name, pool);
        }

        return pool;
    }

    /// <summary>
    /// Unlike the prefab overload, this never creates a pool and returns null for an unknown name.
    /// </summary>
    public Pool GetPool(string prefabName)
    {
        if(this.pools.ContainsKey(prefabName))
        {
            return this.pools[prefabName];
        }

        return null;
    }

    public class Pool
    {
        private GameObject prefab;
        private Transform container;

        private Stack<GameObject> idle;

        private int spawnCount;
        private int limitSize;
        public bool HasLimitSize;
        public int LimitSize
        {
            get
            {
                return this.limitSize;
            }
            set
            {
                this.limitSize = value;
                // Setting any value turns the limit on; a limit of 0 allows no new instances.
                this.HasLimitSize = true;
            }
        }

        public Pool(GameObject prefab)
        {
            this.prefab = prefab;
            GameObject container = new GameObject(prefab.name + "_PoolContainer");
            container.transform.parent = SimplePoolManager.Container;
            this.container = container.transform;
            this.idle = new Stack<GameObject>();
        }

        public GameObject Spawn()
        {
            GameObject go;

            // Idle objects are reused last-in, first-out. The limit is checked only when a new
            // instance is needed, and null is returned once it is reached.
            if (this.idle.Count > 0)
            {
                go = this.idle.Pop();
            } else
            {
                if (this.HasLimitSize && this.spawnCount >= this.limitSize)
                {
                    return null;
                }
                go = Instantiate(this.prefab, container);
                this.spawnCount++;
            }

            go.SetActive(true);

            return go;
        }

        public GameObject Spawn(Vector2 position)
        {
            GameObject go = Spawn();

            if (go != null)
            {
                // Position is set after SetActive(true), so OnEnable code sees the object's
                // previous position; z becomes 0 from the Vector2.
                go.transform.position = position;
            }

            return go;
        }

        public GameObject Spawn(Vector2 position, Quaternion rotation)
        {
            GameObject go = Spawn(position);

            if (go != null)
            {
                go.transform.rotation = rotation;
            }

            return go;
        }

        public void Recycle(GameObject gameObject)
        {
            this.idle.Push(gameObject);
        }

        public void CleanBeforeLoadScene()
        {
            foreach (GameObject go in this.idle.ToArray())
            {
                // Moves each idle object back under its pool container, which lives under the
                // persistent manager. It also sets spawnCount to the idle count, so with 3 idle
                // out of 5 spawned it becomes 3.
                go.transform.SetParent(this.container);
                this.spawnCount = this.idle.Count;
            }

            while (this.idle.Count > this.spawnCount)
            {
                Destroy(this.idle.Pop());
            }
        }
    }
}

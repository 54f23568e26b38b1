/*
 * Persistent singleton base. The first component of type C to wake claims the static slot, renames
 * its object after the type and is parented under a container that survives scene loads. Later
 * copies destroy their own object.
 */
using UnityEngine;

public abstract class GameSingleton<C> : MonoBehaviour where C : GameSingleton<C>, new()
{
    private static C instance = null;

    public static C Instance {
        get {
            if (GameSingleton<C>.instance == null)
            {
                // Adding the component runs its Awake at once, which fills the slot, so the read
                // below sees the new instance.
                new GameObject(typeof(C).Name, typeof(C));
            }
            return GameSingleton<C>.instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return GameSingleton<C>.instance != null;
        }
    }

    // Initialize the singleton instance
    protected virtual void InitSingleton()
    {
        GameSingleton<C>.instance.gameObject.transform.SetParent(GameSingletonContainer.Instance.transform);
        if (Debug.isDebugBuild)
        {
            Debug.Log("GameSingleton - New singleton created : " + typeof(C).Name);
        }
    }

    /* Unity */
    protected virtual void Awake() {
        if (GameSingleton<C>.instance == null)
        {
            GameSingleton<C>.instance = this.GetComponent<C>();
            GameSingleton<C>.instance.gameObject.name = typeof(C).Name;
            this.InitSingleton();
        } else
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the slot, so destroying a duplicate leaves it
        // intact.
        if (GameSingleton<C>.instance == this)
        {
            Debug.Log("GameSingleton - singleton destroyed : " + typeof(C).Name);
            GameSingleton<C>.instance = null;
        }
    }
}

public class GameSingletonContainer : GameSingleton<GameSingletonContainer> {
    protected override void Awake()
    {
        base.Awake();
        // Keeps the container, and so every singleton parented under it, across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}

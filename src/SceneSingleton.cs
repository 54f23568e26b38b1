/*
 * Scene-scoped singleton base. Instance returns the registered component or creates one on a new
 * object under SceneSingletonContainer. Awake registers the first active, enabled copy and
 * destroys copies on other objects. Nothing here keeps the container across scene loads.
 */
using UnityEngine;

public abstract class SceneSingleton<C> : MonoBehaviour where C : SceneSingleton<C>, new()
{
    static protected C instance;

    public static bool HasInstance
    {
        get
        {
            return SceneSingleton<C>.instance != null;
        }
    }

    public static C Instance {
        get {
            if (SceneSingleton<C>.instance == null)
            {
                // The slot is filled here directly rather than through Awake, so the component is
                // registered even if Awake's check does not pass.
                SceneSingleton<C>.instance = new GameObject(typeof(C).Name, typeof(C)).GetComponent<C>();
                SceneSingleton<C>.instance.gameObject.transform.SetParent(SceneSingletonContainer.Instance.transform);
                if (Debug.isDebugBuild)
                {
                    Debug.Log("SceneSingleton - New singleton created : " + typeof(C).Name);
                }
            }
            return SceneSingleton<C>.instance;
        }
    }

    /* Unity */
    protected virtual void Awake() {
        // An inactive copy with an empty slot is neither registered nor destroyed. A second
        // component on the instance's own object is kept.
        if (isActiveAndEnabled && SceneSingleton<C>.instance == null)
        {
            SceneSingleton<C>.instance = this.GetComponent<C>();
        } else if (SceneSingleton<C>.instance != null && SceneSingleton<C>.instance.gameObject.GetInstanceID() != this.gameObject.GetInstanceID())
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("SceneSingleton - Destroy singleton : " + typeof(C).Name + " from " + gameObject.name);
            }
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        // Only the instance itself clears the slot; a rejected duplicate leaves it.
        if (SceneSingleton<C>.instance == this)
        {
            SceneSingleton<C>.instance = null;
        }
    }
}

public class SceneSingletonContainer : SceneSingleton<SceneSingletonContainer>
{
}

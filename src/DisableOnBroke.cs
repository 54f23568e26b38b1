/*
 * Deactivates the object's game object when its Destructible breaks, logging an error if none is
 * found or a warning if it cannot break.
 */
using UnityEngine;

[RequireComponent(typeof(Destructible))]
public class DisableOnBroke : MonoBehaviour
{
    Destructible destructible;

    void Awake()
    {
        this.destructible = this.GetComponent<Destructible>();

        if (this.destructible == null)
        {
            Debug.LogError("DisableOnBroke - component2D is null");
            return;
        }

        if (!this.destructible.IsBreakable)
        {
            Debug.LogWarning("DisableOnBroke - this component2D is not breakable");
        }

        this.destructible.onBrokeEvent += c2D => { c2D.gameObject.SetActive(false); };
    }
}

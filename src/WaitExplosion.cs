using UnityEngine;

/// <summary>
/// Check that inventory is emptyto make the Wait For Explosion object user unvisible
/// </summary>
public class WaitExplosion : MonoBehaviour
{
    private void Update()
    {
        // This scans the scene every frame and hides the object once no draggable items remain.
        // Drags are cancelled meanwhile.
        if (FindObjectsOfType<DragItemBehaviour>().Length == 0)
        {
            this.gameObject.SetActive(false);
        }

        if (DragItemBehaviour.CurrentDrag != null)
        {
            Inventory.Stock(DragItemBehaviour.CurrentDrag);
        }
    }
}

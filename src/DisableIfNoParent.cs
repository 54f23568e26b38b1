/*
 * Deactivates its game object on the first frame it has no parent.
 */
using UnityEngine;

public class DisableIfNoParent : MonoBehaviour
{
    private void Update()
    {
        if (transform.parent == null)
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * While an item is being dragged and the pointer is outside the inventory zone, the camera follows
 * the item. For items whose drop condition is NO_COLLIDER, the orthographic size also eases
 * between 2 and 4 based on how far the item moves each frame.
 */
using UnityEngine;

public class TouchZoom : MonoBehaviour 
{
    Camera touchCamera;
    public float AutoZoomMagnitude;

    private Vector2 lastPosition;

    void Awake()
    {
        touchCamera = GetComponent<Camera>();
        lastPosition = Vector2.zero;
    }

    void LateUpdate () 
	{
        if(DragItemBehaviour.CurrentDrag != null && !Inventory.Instance.IsPointerInZone)
        {
            Vector3 dragPosition = DragItemBehaviour.CurrentDrag.transform.position;
            if (DragItemBehaviour.CurrentDrag.ConditionForDrop == DragItemBehaviour.PositionValideCondition.NO_COLLIDER)
            {
                AutoZoom(dragPosition);
            }

            dragPosition.z = touchCamera.transform.position.z;
            touchCamera.transform.position = dragPosition;
            lastPosition = dragPosition;
        }

    }
    
    float time;
    bool grow;

    void AutoZoom(Vector2 worldPosition)
    {
        float distance = (worldPosition - lastPosition).magnitude;

        // A time above 1 acts as a hold. After a zoom-out, time is set to 2, so at half a unit per
        // second the size stays at 4 for two seconds, then shrinks to 2 over two more. A fast move
        // climbs from 0 to 1 in a quarter second.
        if (!grow && distance < AutoZoomMagnitude)
        {
            time -= (Time.deltaTime / 2);
        }
        else
        {
            time += Time.deltaTime * 4;
            grow = true;

            if(time > 1)
            {
                grow = false;
                time = 2;
            }
        }

        time = Mathf.Clamp(time, 0, 2);

        touchCamera.orthographicSize = Mathf.SmoothStep(2, 4, Mathf.Clamp01(time));
    }

    void OnEnable()
    {
        time = 2;
    }

}

/*
 * Fades an object toward a faint white while the currently dragged item's target lies within size
 * of this object, and back to baseColor once it leaves or the drag ends. Subclasses supply
 * baseColor and apply colors in SetColor.
 */
using UnityEngine;

public abstract class AbstractSeeThroughIfDragClose : MonoBehaviour
{
    [SerializeField]
    protected float size = 1f;

    protected Vector2 position;
    protected Color seeThroughColor = new Color(1, 1, 1, .1f);
    protected Color baseColor;

    protected float lerp;

    protected virtual void Awake()
    {
        // Captured once, so moving the object afterwards does not move the detection centre.
        position = transform.position;
        lerp = 0;
    }

    private void LateUpdate()
    {
        DragItemBehaviour item = DragItemBehaviour.CurrentDrag;
        if (item != null)
        {
            float distance = GameUtil.Distance2D(item.TargetWorldPosition, position);
            // Lerp rises or falls by 2 per second, so a full fade takes half a second. A distance
            // exactly equal to size, or a lerp already at its limit, exits early without calling
            // SetColor.
            if (distance < size && lerp < 1)
            {
                lerp += Time.deltaTime * 2;
            }
            else if (distance > size && lerp > 0)
            {
                lerp -= Time.deltaTime * 2;
            }
            else
            {
                return;
            }
            lerp = Mathf.Clamp01(lerp);

            SetColor(Color.Lerp(baseColor, seeThroughColor, lerp));
        }
        else if (lerp > 0)
        {
            // With no drag in progress, the fade back is faster, at 3 per second.
            lerp -= Time.deltaTime * 3;
            SetColor(Color.Lerp(baseColor, seeThroughColor, lerp));
        }
    }

    public abstract void SetColor(Color color);
}

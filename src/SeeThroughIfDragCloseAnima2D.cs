using Anima2D;
using UnityEngine;

public class SeeThroughIfDragCloseAnima2D : AbstractSeeThroughIfDragClose {
    SpriteMeshInstance spriteRenderer;

    public override void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    protected override void Awake()
    {
        base.Awake();
        spriteRenderer = GetComponent<SpriteMeshInstance>();
        // The starting mesh tint becomes baseColor; SetColor needs the lookup above.
        baseColor = spriteRenderer.color;
    }
}

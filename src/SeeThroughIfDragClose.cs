/*
 * This is the sprite-renderer form of the see-through behaviour. It reads the renderer's starting
 * colour into baseColor and writes every requested colour straight to that renderer.
 */
using UnityEngine;

public class SeeThroughIfDragClose : AbstractSeeThroughIfDragClose
{
    SpriteRenderer spriteRenderer;

    public override void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    protected override void Awake()
    {
        base.Awake();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The colour is read only after the renderer is fetched.
        baseColor = spriteRenderer.color;
    }
}

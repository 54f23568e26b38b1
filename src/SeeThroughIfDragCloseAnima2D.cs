using Anima2D;
using UnityEngine;

/// <summary>
/// This is the Anima2D form of the see-through behaviour. In Awake it takes the
/// SpriteMeshInstance's starting colour as baseColor, and SetColor writes every later colour to
/// that mesh instance.
/// </summary>
public class SeeThroughIfDragCloseAnima2D : AbstractSeeThroughIfDragClose {
    SpriteMeshInstance spriteMeshInstance;

    public override void SetColor(Color color)
    {
        spriteMeshInstance.color = color;
    }

    protected override void Awake()
    {
        base.Awake();
        spriteMeshInstance = GetComponent<SpriteMeshInstance>();
        // This must follow fetching the mesh instance, which happens after base.Awake.
        baseColor = spriteMeshInstance.color;
    }
}

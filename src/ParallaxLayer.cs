using UnityEngine;

/// <summary>
/// Parallax layer is effect than can be used to create platformer game style
/// </summary>
[ExecuteInEditMode]
public class ParallaxLayer : MonoBehaviour
{
    /// <summary>
    /// Speed on x axis
    /// </summary>
    public float speedX;

    /// <summary>
    /// Speed on y axis
    /// </summary>
    public float speedY;

    /// <summary>
    /// Local-space bounds, used only while ClampY is set.
    /// </summary>
    public float MaxY;
    public float MinY;

    /// <summary>
    /// Move in opposite direction
    /// </summary>
    public bool moveInOppositeDirection;

    public bool ClampY;

    /// <summary>
    /// Reference for main camera
    /// </summary>
    private Transform cameraTransform;

    /// <summary>
    /// Saves previous camera position to count how player moves
    /// </summary>
    private Vector3 previousCameraPosition;
    private bool previousMoveParallax;

    private ParallaxOption options;


    // actual position when clamping isn't used
    private Vector3 truePosition;


    void OnEnable()
    {
        GameObject main = Camera.main.gameObject;
        options = main.GetComponent<ParallaxOption>();
        // Searches the camera and then its parents. Without ParallaxOption the layer never moves.
        if (options == null) options = main.GetComponentInParent<ParallaxOption>();

        cameraTransform = main.transform;
        previousCameraPosition = cameraTransform.position;

        // Starts from the current local position, so edits made while disabled are kept.
        truePosition = transform.localPosition;
    }

    // [ExecuteInEditMode] is necessary for this tweak
    [ExecuteInEditMode]
    void Update()
    {
        if (options == null) return;

        if (options.moveParallax && !previousMoveParallax) {
            // going from false to true - reset to avoid an immediate snap
            previousCameraPosition = cameraTransform.position;
        }
        previousMoveParallax = options.moveParallax;


        // this tweak makes the animation start back if the speed options start off as true,
        // without having to recompile or reload the play mode
        if (!Application.isPlaying && !options.moveParallax) return;
        

        // World-space camera delta is applied to the local position, so a parent's scale or
        // rotation is not accounted for.
        Vector3 movementDelta = cameraTransform.position - previousCameraPosition;
        float direction = (moveInOppositeDirection) ? -1.0f : 1.0f;

        // Movement accumulates unclamped, so the layer returns once the camera comes back.
        // Example: camera moves 4 right, speedX 0.5 gives +2, or -2 when opposite.
        truePosition += Vector3.Scale(movementDelta, new Vector3(speedX, speedY)) * direction;

        if (ClampY)
        {
            transform.localPosition = new Vector3(truePosition.x, Mathf.Clamp(truePosition.y, MinY, MaxY), truePosition.z);
        }
        else
        {
            transform.localPosition = truePosition;
        }
        
        // moveParallax isn't a consideration here because it blocks the function entirely
        previousCameraPosition = cameraTransform.position;
    }
}

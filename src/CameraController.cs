/*
 * Moves an orthographic camera by touch. One finger pans it, and two fingers pinch-zoom around
 * their midpoint. The wanted position is kept in truePosition, clamped to bounds built by
 * LevelSize, and then eased toward. PauseManager's pause and resume events switch gestures off and
 * on.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public float minOrthographicSize;
    public float moveCameraSpeed = 1f;

    /// <summary>
    /// The null pattern holds the gesture state: both null means no gesture, only [0] set means
    /// panning, and both set means pinching.
    /// </summary>
    private Vector2?[] oldTouchPositions = new Vector2?[2];
    private Vector2 oldTouchVector;
    private float oldTouchDistance;
    private Camera camera;
    private float maxOrthographicSizeCalculated;
    private LevelSize clampBounds;
    private bool freeze;
    private Vector3 truePosition;
    private bool updatePosition;
    
    public static CameraController Instance { get; protected set; }

    void Start()
    {
        camera = Camera.main;
        // This is the largest size that still fits the level both ways; a level 20 tall and 40
        // wide at aspect 2 gives min(10, 10) = 10.
        maxOrthographicSizeCalculated = Mathf.Min((LevelContainer.LevelSize.Top - LevelContainer.LevelSize.Bottom) / 2f, (LevelContainer.LevelSize.Right - LevelContainer.LevelSize.Left) / 2f / camera.aspect);
        if(camera.orthographicSize > maxOrthographicSizeCalculated)
        {
            camera.orthographicSize = maxOrthographicSizeCalculated;
        }
        clampBounds = new LevelSize(LevelContainer.LevelSize, camera);
        truePosition = transform.position;
        PauseManager.onPause += Freeze;
        PauseManager.onResume += Free;
        freeze = false;
        Instance = this;
        ClampPosition();
        transform.position = truePosition; 
    }

    void Update()
    {
        updatePosition = false;
        // Clearing the stored touches makes the next gesture start fresh, with no jump from stale
        // positions.
        if (Input.touchCount == 0 || DragItemBehaviour.CurrentDrag != null)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
            return;
        }
        if (Input.touchCount == 1 && !freeze)
        {
            MoveCamera();
        }
        else if (!freeze)
        {
            ZoomCamera();
        }
        if(updatePosition)
        {
            ClampPosition();
            // This covers 90% of the gap in each frame that has movement; frames without movement
            // leave the camera where it is.
            transform.position = Vector3.Lerp(transform.position, truePosition, 0.9f);
        }
    }

    private void MoveCamera()
    {
        // A stored second touch means a pinch just ended, so the pan restarts from the current
        // finger.
        if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
        {
            oldTouchPositions[0] = Input.GetTouch(0).position;
            oldTouchPositions[1] = null;
        }
        else
        {
            Vector2 newTouchPosition = Input.GetTouch(0).position;
            // orthographicSize / pixelHeight, doubled, is world units per pixel; at size 5 and
            // 1000 px, a 100 px drag moves 1 unit, against the finger, times moveCameraSpeed.
            truePosition += transform.TransformDirection((Vector2)((oldTouchPositions[0] - newTouchPosition) * camera.orthographicSize / camera.pixelHeight) * 2f) * moveCameraSpeed;
            oldTouchPositions[0] = newTouchPosition;
            updatePosition = true;
        }
    }

    private void ZoomCamera()
    {
        if (oldTouchPositions[1] == null)
        {
            oldTouchPositions[0] = Input.GetTouch(0).position;
            oldTouchPositions[1] = Input.GetTouch(1).position;
            oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
            oldTouchDistance = oldTouchVector.magnitude;
        }
        else
        {
            Vector2 screen = new Vector2(camera.pixelWidth, camera.pixelHeight);
            Vector2[] newTouchPositions = {
                Input.GetTouch(0).position,
                Input.GetTouch(1).position
            };
            Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
            float newTouchDistance = newTouchVector.magnitude;
            truePosition += transform.TransformDirection((Vector2)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * camera.orthographicSize / screen.y));
            // When the fingers spread from 100 to 200 px apart, the size halves, which zooms in.
            camera.orthographicSize *= oldTouchDistance / newTouchDistance;
            camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, minOrthographicSize, maxOrthographicSizeCalculated);
            truePosition -= transform.TransformDirection((Vector2)((newTouchPositions[0] + newTouchPositions[1] - screen) * camera.orthographicSize / screen.y));
            oldTouchPositions[0] = newTouchPositions[0];
            oldTouchPositions[1] = newTouchPositions[1];
            oldTouchVector = newTouchVector;
            oldTouchDistance = newTouchDistance;
            updatePosition = true;
        }
        // The bounds are rebuilt from the camera after each zoom step, so the clamp uses its
        // current size.
        clampBounds = new LevelSize(LevelContainer.LevelSize, camera);
    }

    void OnDisable()
    {
        // PauseManager's events are static and would otherwise keep calling this disabled
        // component.
        PauseManager.onPause -= Freeze;
        PauseManager.onResume -= Free;
    }

    private void ClampPosition()
    {
        truePosition.x = Mathf.Clamp(truePosition.x, clampBounds.Left, clampBounds.Right);
        truePosition.y = Mathf.Clamp(truePosition.y, clampBounds.Bottom, clampBounds.Top);
    }

    public void Freeze()
    {
        freeze = true;
    }

    public void Free()
    {
        freeze = false;
    }
}

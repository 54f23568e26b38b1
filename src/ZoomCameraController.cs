/*
 * Shows a zoom panel and camera while the item being dragged has a zoom mode and the pointer is
 * outside the inventory zone. Entering the panel with the pointer swaps its anchors between two
 * layouts, A and B, sliding there over several frames. Enabling the object, or the zoom ending
 * while at B, snaps it back to A.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZoomCameraController : MonoBehaviour, IPointerEnterHandler
{

    private GameObject panel;
    private GameObject camera;

    private static TouchZoom touchZoom;

    private RectTransform recTransform;
    [SerializeField]
    private Vector2 AnchorsMin_PosA;
    [SerializeField]
    private Vector2 AnchorsMax_PosA;

    [SerializeField]
    private Vector2 AnchorsMin_PosB;
    [SerializeField]
    private Vector2 AnchorsMax_PosB;
    [SerializeField]
    private float switchPositionSpeed;

    private Vector2 anchorsMinTarget;
    private Vector2 anchorsMaxTarget;

    private bool positionSwitched;
    private bool positionSwitching;

    private bool activate;


    void Awake()
    {
        panel = transform.Find("Panel").gameObject;
        camera = transform.Find("Camera").gameObject;
        // The true argument lets this also find a TouchZoom on an inactive child.
        touchZoom = this.GetComponentInChildren<TouchZoom>(true);
        if (panel == null)
        {
            Debug.LogError("panel is null");
        }
        if (camera == null)
        {
            Debug.LogError("_camera is null");
        }
        if (touchZoom == null)
        {
            Debug.LogError("touchZoom is null");
        }
        // Stays hidden until Update sees a zoom-mode drag.
        panel.SetActive(false);
        recTransform = GetComponent<RectTransform>();
    }
    void OnEnable()
    {
		recTransform.anchorMin = AnchorsMin_PosA;
        recTransform.anchorMax = AnchorsMax_PosA;
        positionSwitched = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so the panel and camera follow the drag state without any
        // events.
        activate = (DragItemBehaviour.CurrentDrag != null && DragItemBehaviour.CurrentDrag.HasZoomMode && !Inventory.Instance.IsPointerInZone);
        if (!activate)
        {
            if (positionSwitched)
            {
                recTransform.anchorMin = AnchorsMin_PosA;
                recTransform.anchorMax = AnchorsMax_PosA;
                positionSwitched = false;
                positionSwitching = false;
            }
            panel.SetActive(activate);
            camera.SetActive(activate);
            return;
        }
        panel.SetActive(activate);
        camera.SetActive(activate);
        if (DragItemBehaviour.CurrentDrag == null && positionSwitched)
        {
            recTransform.anchorMin = AnchorsMin_PosA;
            recTransform.anchorMax = AnchorsMax_PosA;
            positionSwitched = false;
            positionSwitching = false;
        }
        if (positionSwitching)
        {
            // Each frame covers the fraction deltaTime times speed of the remaining gap: at speed
            // 10 and 0.016 s, that is 16%. The lerp is unclamped, so a fraction above 1 goes past
            // the target.
            float t = Time.deltaTime * switchPositionSpeed;
            recTransform.anchorMin = Vector2.LerpUnclamped(recTransform.anchorMin, anchorsMinTarget, t);
            recTransform.anchorMax = Vector2.LerpUnclamped(recTransform.anchorMax, anchorsMaxTarget, t);
            // Only anchorMin is tested; anchorMax closes its gap by the same fraction each frame.
            if (GameUtil.Distance2D(recTransform.anchorMin, anchorsMinTarget) <= 0.001f)
            {
                positionSwitching = false;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SwitchPanelPosition();
        // Each pointer entry flips the layout, and an entry during a slide just retargets the
        // slide from where it is.
        positionSwitching = true;
    }
    private void SwitchPanelPosition()
    {
        if(!positionSwitched)
        {
            anchorsMinTarget = AnchorsMin_PosB;
            anchorsMaxTarget = AnchorsMax_PosB;
        }
        else
        {
            anchorsMinTarget = AnchorsMin_PosA;
            anchorsMaxTarget = AnchorsMax_PosA;
        }
        positionSwitched = !positionSwitched;
    }
}

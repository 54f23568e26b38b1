using UnityEngine;

/// <summary>
/// Draws the target height line and a smoothed line following the current tallest point, fading the
/// current line when under target and flashing both when no items remain.
/// </summary>
public class MissionHeightGraphic : MonoBehaviour
{
    float target = 0;
    [HideInInspector] public float current = -1f;
    [SerializeField] GameObject targetUI;
    [SerializeField] GameObject currentUI;
    [SerializeField] float translationSpeed = .1f;

    private float alphaColor = 1f;
    private Color targetColor = Color.white;
    /// <summary>
    /// Color32 alpha 1 is out of 255, nearly transparent; LateUpdate overwrites the alpha every
    /// frame anyway.
    /// </summary>
    private Color currentColor = new Color32(255, 195, 0, 1);
    private Color normalColor = new Color32(255, 195, 0, 1);
    private Color warningColor = new Color32(255, 0, 0, 1);
    private Vector2 offset = Vector2.zero;
    private float smoothTime = 0.3f;
    private Vector2 velocity = Vector2.zero;
    private bool first = true;
    bool graphicIsStatic = false;


    private LineRenderer targetLineRenderer;
    private LineRenderer currentLineRenderer;

    public static MissionHeightGraphic Instance { get; protected set; }
    private Vector2 currentPostion;

    public float Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            RefreshTarget();
        }
    }

    void Awake()
    {
        Instance = this;
        targetLineRenderer = targetUI.GetComponent<LineRenderer>();
        targetLineRenderer.positionCount = 2;
        // The lines span the level width as read when Awake runs, so LevelContainer must be sized
        // before this object is created.
        targetLineRenderer.SetPosition(0, new Vector3(LevelContainer.LevelSize.Left, 0));
        targetLineRenderer.SetPosition(1, new Vector3(LevelContainer.LevelSize.Right, 0));

        currentLineRenderer = currentUI.GetComponent<LineRenderer>();
        currentLineRenderer.positionCount = 2;
        currentLineRenderer.SetPosition(0, new Vector3(LevelContainer.LevelSize.Left, 0));
        currentLineRenderer.SetPosition(1, new Vector3(LevelContainer.LevelSize.Right, 0));

        // RESIZE X PIXEL LINE
        currentLineRenderer.sharedMaterial.mainTextureScale = new Vector2(LevelContainer.LevelSize.Width, 1);
        currentPostion = Vector2.zero;

    }

    private void LateUpdate()
    {
        // MAJ POSITION CURRENT
        // On fait descendre le trait vert de façon fluide vers la position Y.
        RefreshCurent();

        // MissionMaxHeightPattern.Instance must exist while this graphic is alive, since it is
        // read every frame.
        bool missionIsSuccess = MissionMaxHeightPattern.Instance.IsSuccess();

        // EFFECT VICTOIRE. ON CACHE LA LIGNE VERT.
        if (missionIsSuccess && alphaColor > 0)
        {
            // Inverse
            alphaColor = Mathf.Lerp(alphaColor, 0f, Time.deltaTime * 5f);
        }
        // EFFECT ECHEC. ON MONTRE LA LIGNE VERT.
        else if (!missionIsSuccess && alphaColor < 1f)
        {
            alphaColor = Mathf.Lerp(alphaColor, 1f, Time.deltaTime * 10);
        }

        // FIX CLIGNOTEMENT
        if (alphaColor <= .01f)
        {
            alphaColor = 0f;
            // Returning early also leaves colors, width and scrolling at their last values.
            return;
        }


        targetColor.a = alphaColor;

        // EFFECT OBJECTIF EN ATTENTE
        if (!missionIsSuccess && Inventory.ItemCount == 0)
        {
            // pulse moves between 0 and 2 each second, so widths pulse from 8 to 10; the color lerp
            // clamps pulse, so it holds red for the upper half.
            float pulse = Mathf.PingPong(Time.time * 2, 2);
            currentColor = Color.Lerp(normalColor, warningColor, pulse);

            currentLineRenderer.widthMultiplier = pulse + 8;
            targetLineRenderer.widthMultiplier = currentLineRenderer.widthMultiplier;
        }
        else
        {
            currentColor = normalColor;
            currentLineRenderer.widthMultiplier = 8;
            targetLineRenderer.widthMultiplier = 8;
        }
        currentColor.a = alphaColor;


        // Load color
        targetLineRenderer.startColor = targetColor;
        targetLineRenderer.endColor = targetColor;
        currentLineRenderer.startColor = currentColor;
        currentLineRenderer.endColor = currentColor;

        // Marche!

        offset.x = -Mathf.Repeat(Time.time * translationSpeed, 1f);
        // sharedMaterial is edited, so every renderer using this material scrolls too.
        currentLineRenderer.sharedMaterial.mainTextureOffset = offset;

    }

    void RefreshTarget()
    {
        targetUI.transform.position = new Vector2(0, target);
    }


    /// <summary>
    /// Return true si la mission est en cours.
    /// </summary>
    public bool GraphicOnProgress()
    {
        // True only once the current line has stopped moving above the target and still sits at
        // least 0.1 below the real maximum height.
        return graphicIsStatic && currentUI.transform.position.y > target && currentUI.transform.position.y + .1f <= MissionMaxHeightPattern.Instance.CurrentMaxHeight;
    }

    // DRAW THE LINE
    // https://unity3d.com/fr/learn/tutorials/topics/2d-game-creation/3-hero-unity?playlist=17144
    void RefreshCurent()
    {
        Vector2 maxHeightPosition = new Vector2(0, MissionMaxHeightPattern.Instance.CurrentMaxHeight);
        graphicIsStatic = false;

        // The first frame snaps to the real height so the line does not slide in from zero.
        if (first)
        {
            first = false;
            currentUI.transform.position = maxHeightPosition;
        }
        else
        {
            // Mobile movement
            currentPostion = Vector2.SmoothDamp(currentUI.transform.position, maxHeightPosition, ref velocity, smoothTime, 10, Time.deltaTime);

            // Block Y position for visible
            if (currentPostion.y > LevelContainer.LevelSize.Top)
            {
                // Clamped to the level top so the line stays visible when objects fly out.
                currentPostion.y = LevelContainer.LevelSize.Top;
            }

            // After block Y, graphics stay is static state
            graphicIsStatic = currentUI.transform.position.y == currentPostion.y;

            // Add new position
            currentUI.transform.position = currentPostion;
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
}

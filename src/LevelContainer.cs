/*
 * Holds the level's bounds and publishes itself through a static instance, which other code uses
 * to parent objects under it and to read LevelSize. Whenever destroyComponentTimer reports it is
 * time, it scans the static destructible lists and the items in the scene. Active objects past the
 * left or right edge or below the bottom are then broken if breakable, or deactivated otherwise.
 * Wall chunks are handled through their parent, which is deactivated only once every chunk is out.
 * LevelSize is the serializable rectangle of edges used for these checks, and it can also be built
 * from a clamp shrunk by the camera's view.
 */
using UnityEngine;

using System.Collections.Generic;

public class LevelContainer : MonoBehaviour {
    [SerializeField]
    private LevelSize levelSize;

    /// <summary>
    /// Set in Awake; the static members read it, so they need an awakened LevelContainer, and the
    /// last one to awaken wins.
    /// </summary>
    private static LevelContainer instance;

    private Destructible tmpDestructible;
    private Vector3 tmpPosition;

    /// <summary>
    /// Reused buffer: out-of-bounds objects are collected first and handled in a second loop, so
    /// each source list is only read during its scan.
    /// </summary>
    private List<Destructible> tmpList = new List<Destructible>();

    private SimpleTimer destroyComponentTimer = new SimpleTimer(1);

    public static LevelContainer Instance {
        get { return instance; }
    }

    public static void SetAsChild(GameObject gameObject) {
        gameObject.transform.SetParent(Instance.gameObject.transform);
    }

    public static void SetAsChild(MonoBehaviour monoBehaviour) {
        SetAsChild(monoBehaviour.gameObject);
    }

    public static LevelSize LevelSize {
        get { return instance.levelSize; }
    }

    void Awake() {
        // This GetComponent returns this very component.
        instance = GetComponent<LevelContainer>();

        if(levelSize == null) {
            Debug.LogError("LevelContainer - levelSize is null");
        }
    }

    void Update() {
        if (destroyComponentTimer.IsTime()) {
            DestroyOutOfLevel();
        }
    }
	
    void DestroyOutOfLevel() {
        if (!enabled) {
            return;
        }

        // Each of the four static destructible lists is scanned in turn, then items in the scene,
        // which are only deactivated.
        BrokeOrDisable(Destructible.DefaultInGame);
        BrokeOrDisable(Destructible.DustInGame);
        BrokeOrDisable(Destructible.StructureStuffInGame);
        BrokeOrDisable(Destructible.ItemInGame);

        Disable(BaseItemBehaviour.ItemInScene);
    }

    private void BrokeOrDisable(List<Destructible> destructibles) {
        tmpList.Clear();

        if (destructibles != null) {
            // Sum every objects out of bound
            for (int i = 0; i < destructibles.Count; i++) {
                tmpDestructible = destructibles[i];
                tmpPosition = tmpDestructible.transform.position;

                if (tmpDestructible.gameObject.activeInHierarchy) {
                    // Only the left, right and bottom edges count. With Left -10, Right 10 and
                    // Bottom -5, a piece at (0, 50) stays and one at (0, -6) is taken.
                    if (tmpPosition.x < levelSize.Left || tmpPosition.x > levelSize.Right || tmpPosition.y < levelSize.Bottom) {
                        tmpList.Add(tmpDestructible);
                    }
                }
            }
        }

        for (int i = 0; i < tmpList.Count; i++) {
            tmpDestructible = tmpList[i];

            if (tmpDestructible.IsBreakable) {
                // Broken without its particle effect.
                tmpDestructible.PlayBrokeParticle = false;
                tmpDestructible.Broke();
            }
            else {
                // Prevent to many NullRefException when Destroying Wall chunk
                if (tmpDestructible.transform.parent == null || !tmpDestructible.transform.parent.CompareTag(Wall.Tag)) {
                    tmpDestructible.gameObject.SetActive(false);
                }
                else {
                    // The chunk's parent is the wall; only the whole wall is deactivated, never
                    // this single chunk.
                    Transform parent = tmpDestructible.transform.parent;
                    bool disable = true;

                    // Disable the wall only when every chunk is out of bounds
                    for (int j = 0; j < parent.childCount; j++) {
                        // Here IsOutOfBounds also treats positions above Top as out.
                        if (!IsOutOfBounds(parent.GetChild(j).position)) {
                            disable = false;
                            break;
                        }
                    }

                    if (disable) {
                        parent.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    private void Disable(List<BaseItemBehaviour> itemInScene) {
        if (itemInScene != null) {
            // Backwards: disabling an item removes it from this list.
            for (int i = itemInScene.Count - 1; i >= 0; i--) {
                BaseItemBehaviour item = itemInScene[i];

                // The item being dragged is skipped, so it is not deactivated while held.
                if (DragItemBehaviour.CurrentDrag == item.DragItemBehaviour) {
                    continue;
                }

                Vector3 position = item.transform.position;

                if (item.gameObject.activeInHierarchy) {
                    if (position.x < levelSize.Left || position.x > levelSize.Right || position.y < levelSize.Bottom) {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        // A zero width or height draws a solid 100 by 100 red cube at the origin as a marker.
        if (Mathf.Abs(levelSize.Left - levelSize.Right) == 0 || Mathf.Abs(levelSize.Bottom - levelSize.Top) == 0) {
            Gizmos.DrawCube(Vector3.zero, new Vector3(100, 100));
        }
        else {
            // Absolute values are added, which equals Right minus Left when Left ≤ 0 ≤ Right. For
            // example, Left -10 and Right 6 give a width of 16.
            Vector3 size = new Vector3(Mathf.Abs(levelSize.Left) + Mathf.Abs(levelSize.Right), Mathf.Abs(levelSize.Bottom) + Mathf.Abs(levelSize.Top));

            // The center is the edges' midpoint offset by this object's position. With Left -10
            // and Right 6, x is the object's x minus 2.
            Vector3 position = new Vector3(transform.position.x + (levelSize.Left + levelSize.Right) / 2, transform.position.y + (levelSize.Bottom + levelSize.Top) / 2);

            Gizmos.DrawWireCube(position, size);
        }
    }

    public bool IsOutOfBounds(Vector2 position) {
        return position.x < levelSize.Left || position.x > levelSize.Right || position.y < levelSize.Bottom || position.y > levelSize.Top;
    }
}

/// <summary>
/// Rectangle edges in world units; the default constructor gives a 2 by 2 box around the origin.
/// </summary>
[System.Serializable]
public class LevelSize {
    public float Left;
    public float Right;
    public float Top;
    public float Bottom;

    /// <summary>
    /// Shrinks the clamp by half the camera's view on each side: orthographicSize is half the view
    /// height, and size times aspect (the *2/2 cancels) is half its width. With size 5, aspect 2
    /// and clamp Left -20, Left becomes -10.
    /// </summary>
    public LevelSize(LevelSize clamp, Camera mainCamera) {
        Left = clamp.Left + mainCamera.orthographicSize * mainCamera.aspect * 2 / 2;
        Right = clamp.Right - mainCamera.orthographicSize * mainCamera.aspect * 2 / 2;

        Bottom = clamp.Bottom + mainCamera.orthographicSize;
        Top = clamp.Top - mainCamera.orthographicSize;
    }

    public LevelSize() {
        Left = -1;
        Right = 1;
        Top = 1;
        Bottom = -1;
    }

    public float Width {
        get { return GameUtil.Distance2D(new Vector2(Left, 0), new Vector2(Right, 0)); }
    }

    public float Height {
        get { return GameUtil.Distance2D(new Vector2(0, Bottom), new Vector2(0, Top)); }
    }
}

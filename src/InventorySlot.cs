/*
 * Inventory slot that shows an item count and starts a drag on touch. OnPointerDown spawns a
 * pooled item, hands the pointer event to it and takes one from the slot and from
 * Inventory.ItemCount. Update then moves the item with the first touch until all touches end, and
 * then releases it. An empty slot hides itself once no drag is in progress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour, IPointerDownHandler
{
    public static readonly string RESOURCES_PATH = "InventorySlot";

    TextMeshProUGUI text;
    int countItem;

    public Image UiImage;
    public GameObject ItemPrefab;

    bool fixDrag;

    public int CountItem
    {
        get
        {
            return countItem;
        }

        set
        {
            countItem = value;
            // Negative counts clamp to zero.
            if (countItem < 0) countItem = 0;

            // Setting the count also reactivates a hidden slot, so refilling an empty slot shows
            // it again.
            text.text = "x" + countItem;
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
        }
    }

    void Awake()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        // Runs the setter, so the label reads "x0" from the start.
        CountItem = 0;
    }

    void Start()
    {

    }

    void Update()
    {
        // The drag check keeps a slot that has just reached zero visible until its item is
        // released.
        if (countItem == 0 && DragItemBehaviour.CurrentDrag == null)
        {
            gameObject.SetActive(false);
        }

        // ITEM IS DRAG

        if (fixDrag && DragItemBehaviour.CurrentDrag != null)
        {
            // NOT TOUCH
            if (Input.touchCount < 1)
            {
                // The item is released with a null event once no finger remains.
                DragItemBehaviour.CurrentDrag.OnPointerUp(null);

                fixDrag = false;
            }
            else
            {
                DragItemBehaviour.CurrentDrag.DragFromScreenPosition(Input.touches[0].position);

            }
        }

    }

    // ON CLICK ON SLOT INVENTORY
    public void OnPointerDown(PointerEventData eventData)
    {
        if (Debug.isDebugBuild) Debug.Log("InventorySlot - OnPointerDown");

        // A slot shown at zero while another drag is in progress has nothing to give.
        if (countItem == 0)
            return;

        fixDrag = true;

        // SPAWN ITEM
        DragItemBehaviour.CurrentDrag = GameSingleton<SimplePoolManager>.Instance.Spawn(ItemPrefab, Camera.main.ScreenToWorldPoint(eventData.position), Quaternion.identity).GetComponent<DragItemBehaviour>();


        DragItemBehaviour.CurrentDrag.OnPointerDown(eventData);
        // The setter clamps at zero and refreshes the label.
        CountItem--;
        Inventory.ItemCount--;

        Inventory.Instance.IsPointerInZone = true;
    }
}

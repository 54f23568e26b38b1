/*
 * Keeps one UI slot per item DragId and counts the stored items, with one scene-wide object
 * reachable through Instance. Stock and AddItems find or create the slot and raise both its count
 * and the static total; Stock also deactivates the stored item. Pointer enter and exit hide or
 * show the dragged item's sprites and set pointerInZone, which LateUpdate copies into
 * IsPointerInZone for DragItemBehaviour to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
   private static GameObject slotPrefab;
   public static int ItemCount = 0;

   public static Inventory Instance { get; protected set; }
   public static bool HasInstance
   {
      get
      {
         return Instance != null;
      }
   }

   private Dictionary<string, InventorySlot> slots = new Dictionary<string, InventorySlot>();

   public bool IsPointerInZone
   {
      get;
      set;
   }

   /// <summary>
   /// Set by the pointer events; IsPointerInZone picks up this value only in LateUpdate.
   /// </summary>
   public bool pointerInZone;

   internal static void AddItems(GameObject item, int count)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("Inventory - AddItems : " + item.name + " (" + count + ")");
      }

      DragItemBehaviour dragItemBehaviour = item.GetComponent<DragItemBehaviour>();
      // Clearing StartAsDroped stops this item from reporting an initial drop in its Start.
      dragItemBehaviour.StartAsDroped = false;
      InventorySlot slot = Instance.GetSlot(dragItemBehaviour);
      slot.CountItem += count;
      ItemCount += count;
   }

   public void OnPointerEnter(PointerEventData eventData)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("Inventory - OnPointerEnter");
      }

      if (DragItemBehaviour.CurrentDrag != null)
      {
         if (DragItemBehaviour.CurrentDrag.SpriteRenderers != null)
         {
            for (int i = 0; i < DragItemBehaviour.CurrentDrag.SpriteRenderers.Length; i++)
            {
               DragItemBehaviour.CurrentDrag.SpriteRenderers[i].enabled = false;
            }
         }

         InventorySlot target = GetSlot(DragItemBehaviour.CurrentDrag);
         target.gameObject.SetActive(true);
      }

      pointerInZone = true;
   }

   public static void Stock(DragItemBehaviour item)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("Inventory - Stock");
      }

      InventorySlot target = Instance.GetSlot(item);
      target.CountItem += 1;
      ItemCount += 1;

      item.gameObject.SetActive(false);
   }

   public void OnPointerExit(PointerEventData eventData)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("Inventory - OnPointerExit");
      }

      if (DragItemBehaviour.CurrentDrag != null)
      {
         // If the first touch ends as the pointer leaves the zone, the item is stocked instead of
         // being shown again.
         if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended)
         {
            Stock(DragItemBehaviour.CurrentDrag);
         }
         else if (DragItemBehaviour.CurrentDrag.SpriteRenderers != null)
         {
            for (int i = 0; i < DragItemBehaviour.CurrentDrag.SpriteRenderers.Length; i++)
            {
               DragItemBehaviour.CurrentDrag.SpriteRenderers[i].enabled = true;
            }
         }
      }

      pointerInZone = false;
   }

   public void Awake()
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("Inventory - Awake");
      }

      // Resets the static total and makes this object the Instance; the last Inventory to wake
      // replaces any earlier one.
      ItemCount = 0;
      if (slotPrefab == null)
      {
         // The prefab is cached in a static field, so it is loaded only once across Inventory
         // instances.
         slotPrefab = Resources.Load<GameObject>(InventorySlot.RESOURCES_PATH);
      }
      Instance = this;
   }

   public Vector3 GetSlotPosition(GameObject gameObject)
   {
      return GetSlot(gameObject.GetComponent<DragItemBehaviour>()).gameObject.transform.position;
   }

   private void LateUpdate()
   {
      Instance.IsPointerInZone = pointerInZone;
   }

   /// <summary>
   /// Creates a slot the first time a DragId is requested, using the item's UiSprite, the item as
   /// ItemPrefab and a count of 0. Later items with the same DragId reuse that slot, so stocking
   /// two of them leaves its count at 2.
   /// </summary>
   private InventorySlot GetSlot(DragItemBehaviour item)
   {
      if (!slots.ContainsKey(item.DragId))
      {
         GameObject newSlotGO = Instantiate(slotPrefab);
         newSlotGO.transform.SetParent(this.transform, false);

         InventorySlot newSlot = newSlotGO.GetComponent<InventorySlot>();
         newSlot.UiImage.sprite = item.UiSprite;
         newSlot.ItemPrefab = item.gameObject;
         newSlot.transform.localScale = Vector3.one;
         newSlot.CountItem = 0;

         slots.Add(item.DragId, newSlot);
      }
      return slots[item.DragId];
   }
}

/*
 * Lets a 2D item be picked up with a pointer, follow it smoothly, and then be dropped into the
 * level or back into the Inventory. On pointer down it records the grab offset, becomes the static
 * CurrentDrag, freezes its rigidbody and disables its colliders. Update then eases it toward
 * TargetWorldPosition, rechecks from time to time whether the spot is valid, and tints the sprites
 * to match. On pointer up it runs that check again before the colliders come back, raises onDrop,
 * and then stocks the item, clamps it to a Destructible or lets it fall. The sprites move to a
 * drag sorting layer while the item is held and back to the default layer on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragItemBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
   public const string Tag = "Item";
   private static string dragLayerName = "First plan";
   private static string defaultLayerName = "Item";
   private const float dragSmooth = 0.25f;

   /// <summary>
   /// The one item a pointer is holding, shared by all instances; Inventory and FallingPreview read
   /// it. It is cleared on pointer up and when the held item is disabled.
   /// </summary>
   public static DragItemBehaviour CurrentDrag;

   /// <summary>
   /// Raised with true from Start for items flagged StartAsDroped, and on each draggable pointer up
   /// with the result of the latest drop check.
   /// </summary>
   public delegate void OnDrop(bool isSuccess);
   public event OnDrop onDrop;

   /// <summary>
   /// World point that Update moves the item toward while it is CurrentDrag. The pointer handlers
   /// write it, and a FallingPreview on the same object overrides its y while the spot is valid.
   /// </summary>
   public Vector2 TargetWorldPosition = Vector2.zero;
   [SerializeField]
   private string dragId;
   [HideInInspector]
   public SpriteRenderer[] SpriteRenderers;
   
   public Sprite UiSprite;

   /// <summary>
   /// Finger keeps the item under the pointer. Sky holds it five units above the level top and, on
   /// a valid drop, sends it down at 5 units per second.
   /// </summary>
   public enum DropModeEnum
   {
      Finger,
      Sky
   }

   /// <summary>
   /// How CheckDropCondition judges a spot outside the inventory: NONE accepts it, NO_COLLIDER
   /// needs no overlap with any collider, and CLAMP_TO_COMPONENT2D needs a free clampable
   /// Destructible within 0.5 units.
   /// </summary>
   public enum PositionValideCondition
   {
      NONE,
      NO_COLLIDER,
      CLAMP_TO_COMPONENT2D
   }

   public PositionValideCondition ConditionForDrop = PositionValideCondition.NONE;
   public DropModeEnum DropMode = DropModeEnum.Finger;

   public bool StartAsDroped = true;
   public bool IsDraggable = true;
   public bool HasZoomMode = true;

   private Rigidbody2D rigidbody2D;
   private Color quarterAlphaColor = new Color(1f, 1f, 1f, 0.25f);
   private Collider2D[] myColliders2D;

   private Vector2 offsetDrag = Vector2.zero;
   /// <summary>
   /// Throttles the drop check in Update, which runs only when this timer reports IsTime.
   /// </summary>
   private SimpleTimer conditionForDropTimmer = new SimpleTimer(10f);
   /// <summary>
   /// Cached in OnEnable; in Sky mode the held item is kept at this height plus 5.
   /// </summary>
   private float levelSizeTop;

   public bool IsDrop { get; protected set; }


   #region Properties

   public string DragId
   {
      get
      {
         return dragId;
      }
   }

   public Destructible ClampComponent2D
   {
      get;
      protected set;
   }

   public bool IsPositionValide { get; protected set; }

   #endregion

   /// <summary>
   /// Re-enabling the item makes it draggable again, undoing the lock that a lit bomb sets.
   /// </summary>
   private void OnEnable()
   {
      IsDraggable = true;
      levelSizeTop = LevelContainer.LevelSize.Top;
   }

   protected virtual void Awake()
   {
      rigidbody2D = GetComponent<Rigidbody2D>();
      myColliders2D = GetComponentsInChildren<Collider2D>();
      IsDrop = true;

      // GetComponentsInChildren already returns this object's own renderers, so they can be listed
      // twice; setting the same layer or colour twice has no further effect.
      List<SpriteRenderer> spriteRenderersList = new List<SpriteRenderer>();
      spriteRenderersList.AddRange(GetComponentsInChildren<SpriteRenderer>());
      spriteRenderersList.AddRange(GetComponents<SpriteRenderer>());

      SpriteRenderers = spriteRenderersList.ToArray();
   }

   /// <summary>
   /// Inventory.AddItems clears StartAsDroped, so only items already placed in the level report an
   /// initial successful drop.
   /// </summary>
   private void Start()
   {
      if (StartAsDroped && onDrop != null)
      {
         onDrop(true);
      }
   }

   private void OnDisable()
   {
      // Inventory.Stock deactivates the held item, so clearing CurrentDrag here keeps the static
      // field from naming a disabled item.
      IsDrop = false;
      if (CurrentDrag == this)
      {
         CurrentDrag = null;
      }
   }

   public void OnBeginDrag(PointerEventData eventData)
   {
      if (IsDraggable)
      {
         transform.rotation = Quaternion.identity;
         IsDrop = false;
      }
   }

   public void OnDrag(PointerEventData eventData)
   {
      DragFromScreenPosition(eventData.position);
   }

   public void DragFromScreenPosition(Vector2 screenPosition)
   {
      if (IsDraggable)
      {
         // Subtracting the grab offset keeps the grabbed point under the pointer. For example, an
         // item grabbed 0.3 right of its centre has its centre target 0.3 left of the pointer.
         TargetWorldPosition = (Vector2)Camera.main.ScreenToWorldPoint(screenPosition) - offsetDrag;
      }
   }

   public void OnEndDrag(PointerEventData eventData)
   {
   }

   public void OnPointerDown(PointerEventData eventData)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("DragItemBehaviour - OnPointerDown");
      }

      if (IsDraggable)
      {
         // offsetDrag is the pointer position minus the item position, and DragFromScreenPosition
         // subtracts it later. The target stays at the raw pointer point until the first drag
         // event.
         Vector2 pointerDownPos = Camera.main.ScreenToWorldPoint(eventData.position);
         offsetDrag = pointerDownPos - (Vector2)transform.position;

         TargetWorldPosition = pointerDownPos;

         CurrentDrag = this;
         // Making the body kinematic with zero velocity stops physics from pulling the item away
         // from the pointer. Disabling the colliders also keeps the NO_COLLIDER overlap tests from
         // hitting the item itself.
         if (rigidbody2D != null)
         {
            rigidbody2D.isKinematic = true;
            rigidbody2D.velocity = Vector2.zero;
         }

         if (myColliders2D != null)
         {
            for (int i = 0; i < myColliders2D.Length; i++)
            {
               myColliders2D[i].enabled = false;
            }
         }

         IsDrop = false;

         for (int i = 0; i < SpriteRenderers.Length; i++)
         {
            SpriteRenderers[i].sortingLayerName = dragLayerName;
         }
      }
   }

   public void OnPointerUp(PointerEventData eventData)
   {
      if (Debug.isDebugBuild)
      {
         Debug.Log("DragItemBehaviour - OnPointerUp");
      }

      // Clearing CurrentDrag first stops Update and FallingPreview from driving the item any
      // further.
      if (CurrentDrag == this)
      {
         CurrentDrag = null;
      }

      if (IsDraggable)
      {
         // The check runs while the item's own colliders are still disabled, so they don't count
         // as obstacles. It also refreshes IsPositionValide, ClampComponent2D and the tint used
         // below.
         CheckDropCondition();

         if (rigidbody2D != null)
         {
            rigidbody2D.isKinematic = false;
         }

         if (myColliders2D != null)
         {
            for (int i = 0; i < myColliders2D.Length; i++)
            {
               myColliders2D[i].enabled = true;
            }
         }

         // Listeners get the result before the item may be stocked and deactivated below.
         if (onDrop != null)
         {
            onDrop(IsPositionValide);
         }

         // Releasing over the inventory always stocks the item. An invalid spot plays the fail
         // effect at the item's position and stocks it as well, so a failed drop returns the item
         // to its slot.
         if (Inventory.Instance.IsPointerInZone)
         {
            Inventory.Stock(this);
         }
         else if (!IsPositionValide)
         {
            ItemDropFailBehaviour.Instance.Pop(transform.position);
            Inventory.Stock(this);
         }
         else
         { 
            // Only a valid release reaches here. Finger leaves the item where it was released with
            // its physics restored, Sky launches it downward, and clamp mode attaches it.
            switch (ConditionForDrop)
            {
               case PositionValideCondition.NONE:
               case PositionValideCondition.NO_COLLIDER:
                  switch (DropMode)
                  {
                     case DropModeEnum.Finger:                        
                        break;
                     case DropModeEnum.Sky:
                        rigidbody2D.velocity = Vector2.down * 5f;
                        break;
                     default:
                        break;
                  }
                  break;
               case PositionValideCondition.CLAMP_TO_COMPONENT2D:
                  ClampItem();
                  break;
               default:
                  break;
            }
            IsDrop = true;
         }

         // Removes any clamp highlight that CheckDropCondition set during the drag.
         HighlightUtil.Instance.MonoHighLight.Target = null;
         for (int i = 0; i < SpriteRenderers.Length; i++)
         {
            SpriteRenderers[i].sortingLayerName = defaultLayerName;
         }
      }
   }

   /// <summary>
   /// Only the held item moves. At 2 units away the 25% lerp leaves 1.5, and MoveTowards then
   /// closes dist - 1 = 1, leaving 0.5. From 4 units or more the item lands exactly on the target,
   /// and within 1 unit only the lerp applies.
   /// </summary>
   void Update()
   {
      if (CurrentDrag == this)
      {
         // Resetting the rotation every frame keeps the item upright while it is held.
         transform.localRotation = Quaternion.identity;

         // Over the inventory the spot is invalid without running the full check.
         if (Inventory.Instance.IsPointerInZone)
         {
            IsPositionValide = false;
         }
         else if (conditionForDropTimmer.IsTime())
         {
            CheckDropCondition();
         }

         Vector2 targetPosition = TargetWorldPosition;
         switch (DropMode)
         {
            case DropModeEnum.Sky:
               targetPosition = new Vector2(TargetWorldPosition.x, levelSizeTop + 5f);
               break;
         }

         float dist = Vector2.Distance(transform.position, targetPosition);
         transform.position = Vector2.Lerp(transform.position, targetPosition, dragSmooth);
         if (dist > 1f)
         {
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, dist - 1f);
         }
      }
   }

   /// <summary>
   /// Sets IsPositionValide and tints every sprite: plain white when the spot is valid, white at
   /// 0.25 alpha when it is not. Being over the inventory overrides everything, and Sky mode is
   /// valid anywhere else before ConditionForDrop is looked at.
   /// </summary>
   private void CheckDropCondition()
   {
      if (Inventory.Instance.IsPointerInZone)
      {
         IsPositionValide = false;
         return;
      }

      if (DropMode == DropModeEnum.Sky)
      {
         IsPositionValide = true;
         return;
      }

      switch (ConditionForDrop)
      {
         // With NONE, any place outside the inventory is valid.
         case PositionValideCondition.NONE:
            IsPositionValide = true;
            break;
         case PositionValideCondition.NO_COLLIDER:
            Collider2D colliderAtUs = null;
            IsPositionValide = true;
            // Stops at the first of this item's colliders that overlaps something. Each supported
            // shape is tested at its transform position plus its offset, and boxes use the
            // transform's z rotation.
            for (int i = 0; i < myColliders2D.Length; i++)
            {
               if (!IsPositionValide)
               {
                  break;
               }

               Collider2D comp = myColliders2D[i];
               if (comp is BoxCollider2D)
               {
                  BoxCollider2D box2D = (BoxCollider2D)comp;
                  colliderAtUs = Physics2D.OverlapBox((Vector2)box2D.transform.position + box2D.offset, box2D.size, box2D.transform.eulerAngles.z);
               }
               else if (comp is CircleCollider2D)
               {
                  CircleCollider2D circle2D = (CircleCollider2D)comp;
                  colliderAtUs = Physics2D.OverlapCircle((Vector2)circle2D.transform.position + circle2D.offset, circle2D.radius);
               }
               else if (comp is PolygonCollider2D)
               {
                  PolygonCollider2D poly2D = (PolygonCollider2D)comp;
                  // The polygon test needs an enabled collider, so the polygon is switched on as a
                  // trigger for the test and switched off again, which is the state it has during
                  // a drag.
                  poly2D.enabled = true;
                  poly2D.isTrigger = true;
                  if (poly2D.OverlapCollider(new ContactFilter2D(), new Collider2D[1]) > 0)
                  {
                     colliderAtUs = poly2D;
                  }
                  poly2D.enabled = false;
                  poly2D.isTrigger = false;
               }
               else
               {
                  Debug.LogError("This kind of collider are not suported for now.");
               }

               IsPositionValide = colliderAtUs == null;
            }
            break;
         case PositionValideCondition.CLAMP_TO_COMPONENT2D:
            ClampComponent2D = null;

            Vector2 itemPosition = transform.position;

            // Takes the first clampable Destructible whose centre is under 0.5 units away. It is
            // accepted only if no DragItemBehaviour other than this one sits under it, and the
            // search stops there either way, so an occupied nearby target makes the spot invalid.
            for (int i = 0; i < Destructible.DefaultInGame.Count; i++)
            {
               if (Destructible.DefaultInGame[i].IsClampable && GameUtil.Distance2D(Destructible.DefaultInGame[i].transform.position, itemPosition) < 0.5)
               {
                  DragItemBehaviour dragItemBehaviour = Destructible.DefaultInGame[i].GetComponentInChildren<DragItemBehaviour>();
                  if (dragItemBehaviour == null || dragItemBehaviour == this)
                  {
                     ClampComponent2D = Destructible.DefaultInGame[i];
                  }
                  break;
               }
            }

            IsPositionValide = ClampComponent2D != null;

            if (IsPositionValide)
            {
               // The highlight marks the chosen target and shows whether the spot is valid.
               HighlightUtil.Instance.MonoHighLight.Target = ClampComponent2D.gameObject;
            }
            else
            {
               HighlightUtil.Instance.MonoHighLight.Target = null;
            }
            HighlightUtil.Instance.MonoHighLight.SetValideState(IsPositionValide);

            break;
         default:
            break;
      }

      if (IsPositionValide)
      {
         for (int i = 0; i < SpriteRenderers.Length; i++)
         {
            SpriteRenderers[i].color = Color.white;
         }
      }
      else
      {
         for (int i = 0; i < SpriteRenderers.Length; i++)
         {
            SpriteRenderers[i].color = quarterAlphaColor;
         }
      }
   }

   /// <summary>
   /// Attaches the item to the ClampComponent2D found by the last check. The colliders become
   /// triggers and the body kinematic so physics leaves the item in place, then it is parented at
   /// the target's origin with no rotation. As a child it is now found by other items' clamp
   /// checks, which marks that target as occupied.
   /// </summary>
   private void ClampItem()
   {
      for (int i = 0; i < myColliders2D.Length; i++)
      {
         if (myColliders2D[i] != null)
         {
            myColliders2D[i].isTrigger = true;
         }
      }

      if (rigidbody2D != null)
      {
         rigidbody2D.isKinematic = true;
      }

      transform.parent = ClampComponent2D.transform;
      transform.localPosition = Vector2.zero;
      transform.localRotation = Quaternion.identity;
   }
}

/*
 * Shows where the dragged item would land while its DragItemBehaviour is CurrentDrag and the spot
 * is valid. LateUpdate casts rays straight down from sample points across the item, puts the Ghost
 * sprite at the nearest landing distance, and draws a scrolling line up to it. It also replaces
 * the y of the item's TargetWorldPosition with the ghost's world y. Awake works out the sample
 * points, the sprite height and the line colours in advance.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallingPreview : MonoBehaviour
{

   public LineRenderer LineRenderer;
   public SpriteRenderer Ghost;
   private Collider2D[] myColliders;
   private DragItemBehaviour dragItemBehaviour;

   private float spriteSizeY;
   Vector2 targetPos = Vector2.zero;
   Vector2 lrOffset = Vector2.zero;
   const float checkResolution = 0.3f;
   Vector2[] RaycastSpots;
   RaycastHit2D[] hits = new RaycastHit2D[2];

   private void Awake()
   {
      dragItemBehaviour = GetComponent<DragItemBehaviour>();
      List<Collider2D> collidersList = new List<Collider2D>();
      collidersList.AddRange(GetComponents<Collider2D>());
      collidersList.AddRange(GetComponentsInChildren<Collider2D>());
      myColliders = collidersList.ToArray();

      // Both extremes start at the origin and change only for polygon collider points, which are
      // in the polygon's local space.
      Vector2 leftSide = Vector2.zero;
      Vector2 rightSide = Vector2.zero;
      foreach (var col in myColliders)
      {
         if (col is PolygonCollider2D polygon)
         {
            foreach (var point in polygon.points)
            {
               if (point.x < leftSide.x)
               {
                  leftSide = point;
               }
               else if (point.x > rightSide.x)
               {
                  rightSide = point;
               }
            }
         }
      }

      // One slot more than the collider list, so the self-skipping scan can step past every one of
      // the item's own colliders.
      hits = new RaycastHit2D[myColliders.Length + 1];

      List<Vector2> spots = new List<Vector2>();
      spots.Add(leftSide);
      spots.Add(rightSide);
      float width = Vector2.Distance(leftSide, rightSide);
      // Adds spots every 0.3 units along x at y 0. A width of 1 adds i = 1, 2 and 3, at 0.3, 0.6
      // and 0.9 right of the left side, giving five spots in all.
      if (width > checkResolution)
      {
         for (int i = 1; i < width / checkResolution; i++)
         {
            spots.Add(new Vector2(leftSide.x + (width / (width / checkResolution)) * i, 0));
         }
      }

      RaycastSpots = spots.ToArray();

      // Sprite height in world units; a 128 px sprite at 100 pixels per unit gives 1.28.
      spriteSizeY = Ghost.sprite.rect.size.y / Ghost.sprite.pixelsPerUnit;

      // A solid green line whose alpha is 0.8 up to 80% of its length and fades to 0 at the end.
      Gradient g = new Gradient();
      g.colorKeys = new GradientColorKey[]
      {
         new GradientColorKey(new Color(0,1,0), 0f)
      };
      g.alphaKeys = new GradientAlphaKey[] {
         new GradientAlphaKey(0.8f, 0.8f),
         new GradientAlphaKey(0,1f)
      };

      LineRenderer.colorGradient = g;

      LineRenderer.positionCount = 3;
      LineRenderer.SetPositions(new Vector3[3]);
   }

   private void LateUpdate()
   {     
      if (DragItemBehaviour.CurrentDrag == dragItemBehaviour && dragItemBehaviour.IsPositionValide)
      {
         // Starts at 1000 so the first hit replaces it; if no ray hits anything, the ghost ends up
         // 1000 units below.
         float dist = 1000;
         LineRenderer.gameObject.SetActive(true);
         Ghost.gameObject.SetActive(true);
         foreach (Vector2 raycastStart in RaycastSpots)
         {
            if (Physics2D.RaycastNonAlloc((Vector2)transform.position + raycastStart, Vector2.down, hits) > 0)
            {
               // Hits come nearest first; each of this item's own colliders moves on to the next
               // hit, and the scan starts over.
               RaycastHit2D hit = hits[0];
               for (int i = 0, h = 0; i < myColliders.Length; i++)
               {
                  if (hit.collider == myColliders[i])
                  {
                     hit = hits[++h];
                     i = -1;
                  }
               }

               if (dist > hit.distance + Mathf.Abs(raycastStart.y))
               {
                  dist = hit.distance + Mathf.Abs(raycastStart.y);
               }
            }
         }

         targetPos.y = -dist;

         Ghost.gameObject.transform.localPosition = targetPos;

         // The line reaches one sprite height above the ghost, with a middle point at 80% of that
         // offset.
         Vector2 lineRendererPoint1 = targetPos + new Vector2(0f, spriteSizeY);
         LineRenderer.SetPosition(1, lineRendererPoint1 * 0.8f);
         LineRenderer.SetPosition(2, lineRendererPoint1);

         // The texture offset wraps every 2/3 s. It is set on the shared material, so every
         // renderer using that material scrolls too.
         lrOffset.x = -Mathf.Repeat(Time.time * 1.5f, 1f);

         LineRenderer.sharedMaterial.mainTextureOffset = lrOffset;
         dragItemBehaviour.TargetWorldPosition = new Vector2(dragItemBehaviour.TargetWorldPosition.x, Ghost.gameObject.transform.position.y);
      }
      else
      {
         LineRenderer.gameObject.SetActive(false);
         Ghost.gameObject.SetActive(false);
      }
   }
}

/*
 * Tests whether a point lies inside a 3D collider by casting a ray from the point toward the
 * collider's transform position.
 */
namespace WaterBuoyancy
{
    using UnityEngine;

    public static class ColliderUtils
    {
        public static bool IsPointInsideCollider(Vector2 point, Collider collider, ref Bounds colliderBounds)
        {
            // The bounds diagonal is long enough to cross the whole collider from any point within
            // it.
            float distance = colliderBounds.size.magnitude;

            Ray ray = new Ray(point, (Vector2)collider.transform.position - point);

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, distance))
            {
                // Hitting this collider means its surface lies ahead, so the point is outside. A
                // miss, or a hit on another collider, counts as inside.
                if (hit.collider == collider)
                {
                    return false;
                }
            }

            return true;
        }
    }
}

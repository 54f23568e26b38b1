// Stand-in for Unity's 3D physics: a ray against the boxes of the live 3D colliders (the game's scenes have none).
namespace UnityEngine
{
    /// <summary>A 3D collider: a unit box through its transform's position and scale.</summary>
    public class Collider : Component
    {
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest collider box the ray enters within maxDistance (a box holding the origin is not hit).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float nearest = float.PositiveInfinity;
            foreach (Collider c in Engine.FindLive<Collider>())
            {
                float t;
                if (!Enters(ray, c.bounds, out t) || t > maxDistance || t >= nearest) continue;
                nearest = t;
                hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }

        /// <summary>Slab test: the distance at which the ray enters the box, which must be ahead of the origin.</summary>
        static bool Enters(Ray ray, Bounds box, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, low = { lo.x, lo.y, lo.z }, high = { hi.x, hi.y, hi.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis]) return false;
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis], t2 = (high[axis] - origin[axis]) / direction[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit && enter >= 0f;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): box colliders turned and scaled with their objects,
// Physics.Linecast, and the 2D point query Physics2D.Raycast with a zero direction.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3[] Corners()
        {
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)));
            return corners;
        }

        /// <summary> Whether the world bounds of the two boxes overlap. </summary>
        internal bool Overlaps(BoxCollider other)
        {
            Vector3[] a = Corners(), b = other.Corners();
            return Axis(a, b, v => v.x) && Axis(a, b, v => v.y) && Axis(a, b, v => v.z);
        }
        static bool Axis(Vector3[] a, Vector3[] b, Func<Vector3, float> f) => a.Min(f) < b.Max(f) && b.Min(f) < a.Max(f);

        /// <summary> Where, from 0 at start to 1 at end, the segment enters the box; false when it starts inside or misses. </summary>
        internal bool Enter(Vector3 start, Vector3 end, out float at)
        {
            Vector3 p = transform.InverseTransformPoint(start), d = transform.InverseTransformPoint(end) - p;
            float[] from = { p.x, p.y, p.z }, step = { d.x, d.y, d.z }, mid = { center.x, center.y, center.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = mid[i] - half[i] - from[i], hi = mid[i] + half[i] - from[i];
                if (Math.Abs(step[i]) < 1e-9f)
                {
                    if (lo > 0 || hi < 0) { at = 0; return false; }
                    continue;
                }
                float t1 = lo / step[i], t2 = hi / step[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            at = near;
            return near <= far && near >= 0 && near <= 1;
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        /// <summary> The nearest box in the layer mask that the segment from start to end enters; distance is from start. </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (BoxCollider c in Engine.Live<BoxCollider>())
                if ((1 << c.gameObject.layer & layerMask) != 0 && c.Enter(start, end, out float at) && at < best)
                {
                    best = at;
                    hitInfo = new RaycastHit { collider = c, distance = at * (end - start).magnitude };
                }
            return hitInfo.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary> With a zero direction: the box that holds the point. </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (BoxCollider2D c in Engine.Live<BoxCollider2D>())
            {
                Vector3 p = c.transform.InverseTransformPoint(new Vector3(origin.x, origin.y, c.transform.position.z));
                if (Math.Abs(p.x) <= c.size.x / 2 && Math.Abs(p.y) <= c.size.y / 2)
                    return new RaycastHit2D { collider = c };
            }
            return default;
        }
    }
}

// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): no physics is simulated; a
// raycast finds the nearest enabled BoxCollider on the masked layers (its box from its center and
// size, in its object's space) that the ray enters within its distance.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                RaycastHit hit;
                if (box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0 && Enters(box, origin, direction.normalized, distance, out hit)
                    && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>The ray against the box's slabs in the box's own space; a ray that starts inside
        /// hits nothing, as in Unity.</summary>
        private static bool Enters(BoxCollider box, Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            var o = box.transform.InverseTransformPoint(origin);
            var d = box.transform.InverseTransformPoint(origin + direction) - o;
            Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            float enter = 0f, exit = distance;
            int face = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                if (a > b) { var swap = a; a = b; b = swap; }
                if (a > enter) { enter = a; face = i; }
                exit = Math.Min(exit, b);
                if (enter > exit) return false;
            }
            if (face < 0) return false;
            var normal = new float[3];
            normal[face] = -Math.Sign(ds[face]);
            hit = new RaycastHit
            {
                point = origin + direction * enter,
                normal = box.transform.rotation * new Vector3(normal[0], normal[1], normal[2]),
                distance = enter,
                collider = box
            };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }
}

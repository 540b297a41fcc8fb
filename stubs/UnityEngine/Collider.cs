// Stand-in for UnityEngine.Collider, BoxCollider, Collision and ContactPoint (Unity engine): no
// physics is simulated; the start reports contacts (Engine.Trigger, Engine.Collide). A BoxCollider's
// box (center and size, Inspector values) is what Physics.Raycast finds.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        /// <summary>One contact at the other collider's position; its normal is not known (zero).</summary>
        public Collision(Collider collider)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint { point = collider.transform.position } };
        }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint[] contacts { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }
}

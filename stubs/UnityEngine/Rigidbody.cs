// Stand-in for UnityEngine.Rigidbody (Unity engine): AddForce changes the velocity (AddTorque the
// angular velocity); each fixed step the body moves and turns by them, slowed by its drag and
// angular drag (Inspector values). No gravity, no collisions.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float drag;
        public float angularDrag = 0.05f;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        /// <summary>Changes the angular velocity as AddForce changes the velocity (the inertia taken as the mass).</summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: angularVelocity += torque * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: angularVelocity += torque * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: angularVelocity += torque / mass; break;
                default: angularVelocity += torque; break;
            }
        }

        /// <summary>The force, and the torque it makes about the body's position.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - this.position, force), mode);
        }

        /// <summary>Not Unity API: the engine's fixed step.</summary>
        internal void Step()
        {
            float dt = Time.fixedDeltaTime;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }
}

// Stand-in for the Unity engine (UnityEngine): Rigidbody2D and its enums, and the 3D Rigidbody the wheel example spins.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    /// <summary>
    /// Unity also defines VelocityChange (2), which is absent here; AddRelativeTorque's default
    /// branch treats any such value as a velocity change.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    /// <summary>2D body moved by Physics2D each fixed step; forces collect until then.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        [System.NonSerialized] internal Vector2 force, impulse;
        [System.NonSerialized] internal float torque, angularImpulse;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Force) force += f; else impulse += f;
        }

        public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            Vector3 world = transform.rotation * new Vector3(f.x, f.y, 0f);
            AddForce(new Vector2(world.x, world.y), mode);
        }

        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Force) torque += t; else angularImpulse += t;
        }

        internal void ClearForces() { force = impulse = Vector2.zero; torque = angularImpulse = 0f; }
    }

    /// <summary>3D body: only spin from relative torque, integrated each fixed step and capped at maxAngularVelocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float angularDrag = 0.05f;
        public float mass = 1f;

        [System.NonSerialized] internal Vector3 angularAcceleration, angularVelocityChange;

        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            Vector3 world = transform.rotation * t;
            switch (mode)
            {
                case ForceMode.Force: angularAcceleration += world / mass; break;
                case ForceMode.Acceleration: angularAcceleration += world; break;
                case ForceMode.Impulse: angularVelocityChange += world / mass; break;
                default: angularVelocityChange += world; break;
            }
        }

        internal static void StepAll(float dt)
        {
            foreach (var rb in SceneComponents<Rigidbody>.Live())
            {
                if (rb.destroyed) continue;
                Vector3 w = rb.angularVelocity + rb.angularAcceleration * dt + rb.angularVelocityChange;
                w *= 1f / (1f + dt * rb.angularDrag);
                if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
                rb.angularVelocity = w;
                rb.angularAcceleration = rb.angularVelocityChange = Vector3.zero;
                if (w.sqrMagnitude > 0f)
                    rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;
            }
        }
    }
}

// A plain stand-in of the Unity engine's physics, camera, rendering, animation and sound components, so the game's scripts can run here.
using System;
using System.Collections.Generic;
using System.Linq;
using Num = System.Numerics;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float drag;
        internal Vector3 velocity, force;

        public void AddForce(Vector3 force) => this.force += force;
        /// <summary>
        /// The mode is ignored and the torque is added straight to the angular velocity, unlike
        /// Unity, whose impulse mode scales it by the body's inertia.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;

        internal void Move(float deltaTime)
        {
            velocity = isKinematic ? Vector3.zero : (velocity + force * deltaTime) * Math.Max(0, 1 - drag * deltaTime);
            force = Vector3.zero;
            transform.position += velocity * deltaTime;
            float angle = angularVelocity.magnitude * deltaTime;
            if (!isKinematic && angle > 0)
            {
                transform.rotation = new Quaternion(Num.Quaternion.CreateFromAxisAngle(angularVelocity.normalized.N, angle)) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.All<Rigidbody>())
            {
                body.Move(deltaTime);
            }
            List<Collider> colliders = Engine.All<Collider>().Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; ++i)
            {
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    (Collider, Collider) pair = (colliders[i], colliders[j]);
                    // Enabled colliders within their summed radii touch with or without a
                    // Rigidbody and are never pushed apart; Unity sends collision messages only
                    // when a non-kinematic Rigidbody takes part, and it resolves the overlap.
                    if ((colliders[i].transform.position - colliders[j].transform.position).magnitude < colliders[i].radius + colliders[j].radius
                        && !ignored.Contains(pair) && contacts.Add(pair) && !touching.Contains(pair))
                    {
                        Touch(colliders[i], colliders[j]);
                        Touch(colliders[j], colliders[i]);
                    }
                }
            }
            touching = contacts;
        }

        static void Touch(Collider self, Collider other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call("OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Returns the first camera with any tag, unlike Unity, which looks for an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();
    }

    public class Material
    {
        public Color color = Color.white;
        internal Renderer owner;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared = new Material();

        public Material material
        {
            get
            {
                if (shared.owner != this)
                {
                    shared = new Material { color = shared.color, owner = this };
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Component
    {
        internal string state;

        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; }
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}

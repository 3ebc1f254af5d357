// Stand-in for Unity's plain components and assets (not Unity itself): physics and rendering parts kept as
// fields, 2D circle colliders, audio with blank clips and no sound device, and URP's Light2D.
using System;

namespace UnityEngine
{
    public class Animator : Component
    {
        public float speed = 1f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material own;

        // Each renderer has its own material
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = new Material();
                }
                return own;
            }
            set { own = value; }
        }
    }

    public enum CollisionDetectionMode
    {
        ContinuousDynamic
    }

    public enum RigidbodyInterpolation
    {
        Interpolate
    }

    public class Rigidbody : Component
    {
        public int solverIterations, solverVelocityIterations;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction, staticFriction, bounciness;
    }

    public class Collider : Component
    {
        public PhysicMaterial material;
    }

    public class Collider2D : Component
    {
        static int lastId;
        internal readonly int id = ++lastId;
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 WorldCentre()
        {
            Vector3 scale = transform.localScale;
            return transform.position + transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
        }

        internal virtual float WorldRadius()
        {
            return 0f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius()
        {
            Vector3 scale = transform.localScale;
            return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    // Missing art: a blank clip that only has a length
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // No sound device: Play only marks the source as playing
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Nothing in this class sets it back to false, whereas Unity's isPlaying turns false once
        /// a non-looping clip has finished.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Component
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}

// Stand-in for the Unity engine's sprites, renderers, materials, animators, particles and gizmos: written from what
// src/ calls, not from the engine's code. Nothing is drawn; these keep state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        // Local bounds in world units, centred on the pivot.
        public Bounds bounds { get; private set; }

        public static Sprite Blank(string name, float width = 1f, float height = 1f)
        {
            return new Sprite
            {
                name = name,
                bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f))
            };
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }

        // True once material has made this renderer its own copy.
        [NonSerialized]
        private bool ownMaterial;

        // The first read swaps the shared material for a copy owned by this renderer.
        public Material material
        {
            get
            {
                if (!ownMaterial || sharedMaterial == null)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }

        // World-space box; a plain renderer has none, so it is a point at the object's position.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        // The sprite's box scaled by the object's world scale and moved to its position (rotation ignored).
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 s = transform.lossyScale;
                Vector3 scale = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                Bounds local = sprite.bounds;
                return new Bounds(transform.position + Vector3.Scale(local.center, s), Vector3.Scale(local.size, scale));
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    // Keeps its controller and the triggers set on it; there are no states to run.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Triggers set since the last rebind.
        [NonSerialized]
        public HashSet<string> PendingTriggers = new HashSet<string>();

        public void SetTrigger(string name)
        {
            PendingTriggers.Add(name);
        }

        // Back to the default state: parameters cleared.
        public void Rebind()
        {
            PendingTriggers.Clear();
        }

        // Advancing by hand does nothing without states.
        public void Update(float deltaTime)
        {
        }
    }

    // No particles are made.
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

        }

        // A view onto the system's settings; writes go straight to the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSize
            {
                get { return system.startSize; }
                set { system.startSize = value; }
            }
        }

        private MinMaxCurve startSize = new MinMaxCurve(1f);

        public MainModule main => new MainModule(this);

        public void Play()
        {
        }
    }

    // Nothing draws, so these do nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

// Stand-in for the Unity engine's 2D physics: written from what src/ calls, not from the engine's code.
// Bodies move by velocity and gravity; the one collision response is landing: a falling dynamic body stops on
// the top of a solid collider that has no body. Overlaps of collider boxes raise OnTriggerEnter2D /
// OnCollisionEnter2D once, when a pair begins to overlap.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public CollisionDetectionMode2D collisionDetectionMode = CollisionDetectionMode2D.Discrete;

        // Runtime state: a clone starts at rest.
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] private Vector2 pendingForce;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Force is applied over the next physics step; Impulse changes velocity at once. Kinematic bodies ignore both.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                pendingForce += force;
            }
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (pendingForce + Physics2D.gravity * gravityScale) * dt;
            }
            pendingForce = Vector2.zero;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The body on this object or the nearest parent that has one; null for a static collider.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // World-space axis-aligned box; a plain collider is a point at its position.
        internal virtual void GetBox(out Vector2 min, out Vector2 max)
        {
            min = transform.position;
            max = min;
        }

        // Takes part in physics: enabled, on an active object, and its body (if any) simulated.
        internal bool Usable()
        {
            if (destroyed || !enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody2D body = attachedRigidbody;
            return body == null || body.simulated;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        // Scaled by the object's world scale; rotation is ignored.
        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            Vector2 center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2f;
            min = center - half;
            max = center + half;
        }
    }

    public class PlatformEffector2D : Behaviour
    {
        // One-way setting as Unity documents it: the solid surface arc (180 degrees by default) is centred on the
        // collider's up turned anticlockwise by rotationalOffset degrees, so bodies pass up at 0, left at 90, down
        // at 180 and right at 270. A falling body lands on the top unless up lies outside the arc or on its edge.
        public float rotationalOffset;

        internal bool PassesDown()
        {
            return enabled && Mathf.Cos(rotationalOffset * Mathf.Deg2Rad) < 0.001f;
        }
    }

    // What one side of a contact is told about the other side.
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }

        // The other body's object, or the other collider's when it has no body.
        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public struct LayerMask
    {
        private static string[] names;

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int bits)
        {
            return new LayerMask { value = bits };
        }

        public static int NameToLayer(string layerName)
        {
            string[] table = Names();
            for (int i = 0; i < table.Length; i++)
            {
                if (!string.IsNullOrEmpty(table[i]) && table[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        // Layer names come from ProjectSettings/TagManager.txt next to the program: lines of `index name`.
        private static string[] Names()
        {
            if (names != null)
            {
                return names;
            }
            string[] table = new string[32];
            string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.txt");
            if (File.Exists(path))
            {
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    int space = line.IndexOf(' ');
                    if (line.Length == 0 || line.StartsWith("#") || space < 0)
                    {
                        continue;
                    }
                    if (int.TryParse(line.Substring(0, space), out int index) && index >= 0 && index < 32)
                    {
                        table[index] = line.Substring(space + 1).Trim();
                    }
                }
            }
            else
            {
                // Without the settings file only the built-in layers exist.
                table[0] = "Default";
                table[1] = "TransparentFX";
                table[2] = "Ignore Raycast";
                table[4] = "Water";
                table[5] = "UI";
            }
            names = table;
            return names;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Bit j of ignoredLayers[i] set: layers i and j do not interact.
        private static int[] ignoredLayers = new int[32];
        private static HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        // Collider pairs overlapping after the last step, with whether the pair was a trigger pair.
        private static Dictionary<(int, int), bool> touching = new Dictionary<(int, int), bool>();

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            ignoredLayers = new int[32];
            ignoredPairs = new HashSet<(int, int)>();
            touching = new Dictionary<(int, int), bool>();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(layer1), "layer1 is out of range. Layer numbers must be in the range 0 to 31.");
            }
            if (layer2 < 0 || layer2 > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(layer2), "layer2 is out of range. Layer numbers must be in the range 0 to 31.");
            }
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (ignoredLayers[layer1] & (1 << layer2)) != 0;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null)
            {
                throw new ArgumentNullException(nameof(collider1), "Collider A cannot be NULL.");
            }
            if (collider2 == null)
            {
                throw new ArgumentNullException(nameof(collider2), "Collider B cannot be NULL.");
            }
            if (ignore)
            {
                ignoredPairs.Add(Key(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(Key(collider1, collider2));
            }
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] found = OverlapCircleAll(point, radius, layerMask);
            return found.Length > 0 ? found[0] : null;
        }

        // Colliders (triggers included) whose box meets the circle, on layers in the mask.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D collider in Engine.Live<Collider2D>())
            {
                if (!collider.Usable() || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                collider.GetBox(out Vector2 min, out Vector2 max);
                float dx = point.x - Math.Clamp(point.x, min.x, max.x);
                float dy = point.y - Math.Clamp(point.y, min.y, max.y);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        // One physics step, run by the engine after each FixedUpdate: move and land bodies, find new overlaps, then report.
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D collider in Engine.Live<Collider2D>())
            {
                if (collider.Usable())
                {
                    colliders.Add(collider);
                }
            }

            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                if (body.simulated && body.gameObject.activeInHierarchy)
                {
                    float before = body.transform.position.y;
                    body.Step(dt);
                    Land(body, colliders, before - body.transform.position.y);
                }
            }

            Dictionary<(int, int), bool> now = new Dictionary<(int, int), bool>();
            List<(Collider2D a, Collider2D b, bool trigger)> begun = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!CanTouch(a, b, out bool trigger))
                    {
                        continue;
                    }
                    a.GetBox(out Vector2 aMin, out Vector2 aMax);
                    b.GetBox(out Vector2 bMin, out Vector2 bMax);
                    if (aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y)
                    {
                        continue;
                    }
                    (int, int) key = Key(a, b);
                    now[key] = trigger;
                    if (!touching.TryGetValue(key, out bool wasTrigger) || wasTrigger != trigger)
                    {
                        begun.Add((a, b, trigger));
                    }
                }
            }
            touching = now;

            // Messages go out after the step, so handlers may change the world freely.
            foreach ((Collider2D a, Collider2D b, bool trigger) in begun)
            {
                Report(a, b, trigger);
                Report(b, a, trigger);
            }
        }

        // Whether a pair may interact at all, and whether it is a trigger pair.
        private static bool CanTouch(Collider2D a, Collider2D b, out bool trigger)
        {
            trigger = a.isTrigger || b.isTrigger;
            if (a.gameObject == b.gameObject)
            {
                return false;
            }
            Rigidbody2D aBody = a.attachedRigidbody;
            Rigidbody2D bBody = b.attachedRigidbody;
            if ((aBody == null && bBody == null) || (aBody != null && aBody == bBody))
            {
                return false;
            }
            if (Ignored(a, b))
            {
                return false;
            }
            // Solid contacts need at least one dynamic (non-kinematic) body; triggers only need a body.
            return trigger || (aBody != null && !aBody.isKinematic) || (bBody != null && !bBody.isKinematic);
        }

        // Pairs turned off with IgnoreLayerCollision or IgnoreCollision.
        private static bool Ignored(Collider2D a, Collider2D b)
        {
            return (ignoredLayers[a.gameObject.layer & 31] & (1 << b.gameObject.layer)) != 0 || ignoredPairs.Contains(Key(a, b));
        }

        // Landing: a dynamic body that fell `fallen` this step onto the top of a solid collider with no body is set
        // on that top and stops falling. Triggers, ignored pairs and one-way platforms that pass down let it through.
        private static void Land(Rigidbody2D body, List<Collider2D> colliders, float fallen)
        {
            if (body.isKinematic || fallen <= 0f)
            {
                return;
            }
            float rise = -1f;
            foreach (Collider2D own in colliders)
            {
                if (own.isTrigger || own.attachedRigidbody != body)
                {
                    continue;
                }
                own.GetBox(out Vector2 min, out Vector2 max);
                foreach (Collider2D ground in colliders)
                {
                    if (ground.isTrigger || ground.attachedRigidbody != null || Ignored(own, ground))
                    {
                        continue;
                    }
                    PlatformEffector2D effector = ground.GetComponent<PlatformEffector2D>();
                    if (effector != null && effector.PassesDown())
                    {
                        continue;
                    }
                    ground.GetBox(out Vector2 groundMin, out Vector2 groundMax);
                    // The top lies between the body's bottom before the step (with a little slack) and after it.
                    bool withinWidth = min.x < groundMax.x && groundMin.x < max.x;
                    if (withinWidth && min.y <= groundMax.y && min.y + fallen >= groundMax.y - 0.001f)
                    {
                        rise = Math.Max(rise, groundMax.y - min.y);
                    }
                }
            }
            if (rise >= 0f)
            {
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x, p.y + rise, p.z);
                body.velocity = new Vector2(body.velocity.x, 0f);
            }
        }

        // Tells the side `self` about `other`: its own object, and its body's object if that is another one.
        private static void Report(Collider2D self, Collider2D other, bool trigger)
        {
            if (self == null || other == null)
            {
                return;
            }
            object argument = trigger ? other : new Collision2D(other);
            string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            Engine.Send(self.gameObject, message, argument);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, message, argument);
            }
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }
    }
}

// Stand-in for the Unity engine: boxes, rays, triggers, bodies and the navigation agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Impulse }

    /// <summary>An axis-aligned box around its transform's position.</summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center, size = Vector3.one;

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal Vector3 Min => transform.position + center - size / 2;
        internal Vector3 Max => transform.position + center + size / 2;

        internal Transform Root
        {
            get
            {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return t;
            }
        }

        internal bool Meets(Collider other)
        {
            if (Root == other.Root) return false;
            for (int i = 0; i < 3; i++)
                if (Min[i] >= other.Max[i] || Max[i] <= other.Min[i]) return false;
            return true;
        }
    }

    public class CharacterController : Collider { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component
    {
        bool kinematic, resting;
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic { get => kinematic; set { kinematic = value; resting = false; } }

        /// <summary>
        /// The mode is ignored here. Both modes change velocity by force / mass at once, whereas
        /// Unity scales ForceMode.Force by the physics time step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
            resting = false;
        }

        /// <summary>Falls and moves; where it starts to meet a solid collider, both hear of it and it stops there.</summary>
        internal override void Tick()
        {
            var own = GetComponent<Collider>();
            if (kinematic || resting || own == null || !own.Live) return;
            var before = Solids(own);
            velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            foreach (var other in Solids(own).Except(before))
            {
                // Here the body then stays still until isKinematic is set or a force is added,
                // whereas Unity keeps simulating it after contact.
                resting = true;
                velocity = Vector3.zero;
                Physics.Send(own.gameObject, "OnCollisionEnter", new Collision { collider = other });
                Physics.Send(other.gameObject, "OnCollisionEnter", new Collision { collider = own });
            }
        }

        static List<Collider> Solids(Collider own) => Physics.Live().Where(c => !c.isTrigger && own.Meets(c)).ToList();
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
        public float distance;
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

        /// <summary>
        /// An unknown name is given the next free layer here, whereas Unity returns -1.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!layers.TryGetValue(name, out int layer)) layers[name] = layer = layers.Count;
            return layer;
        }

        public static int GetMask(params string[] names) => names.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Live() => Host.Live<Collider>().Where(c => c.enabled).ToList();

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (var m in target.GetComponents<MonoBehaviour>()) m.Call(message, argument);
        }

        /// <summary>The distances along the line at which it enters and leaves the box, or null where it misses.</summary>
        internal static (float enter, float exit)? Cross(Vector3 origin, Vector3 direction, Vector3 middle, Vector3 size)
        {
            Vector3 min = middle - size / 2, max = middle + size / 2;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-6f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return null;
                    continue;
                }
                float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter <= exit ? (enter, exit) : ((float, float)?)null;
        }

        /// <summary>The nearest box the ray enters; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (var c in Live())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0 || c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                var cross = Cross(origin, direction.normalized, c.transform.position + c.center, c.size);
                if (cross != null && cross.Value.enter >= 0 && cross.Value.enter <= hit.distance)
                    hit = new RaycastHit { collider = c, distance = cross.Value.enter };
            }
            return hit.collider != null;
        }

        /// <summary>OnTriggerEnter and OnTriggerExit where a trigger starts or stops overlapping another collider.</summary>
        internal static void Triggers()
        {
            var live = Live();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live)
                foreach (var b in live)
                    if (a.id < b.id && (a.isTrigger || b.isTrigger) && a.Meets(b)) now.Add((a, b));
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter", b);
                Send(b.gameObject, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Except(now).Where(p => p.Item1.Live && p.Item2.Live).ToList())
            {
                Send(a.gameObject, "OnTriggerExit", b);
                Send(b.gameObject, "OnTriggerExit", a);
            }
            touching = now;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath { }

    public class NavMeshObstacle : Behaviour
    {
        public Vector3 center, size = Vector3.one;
    }

    /// <summary>Walks straight toward its destination and turns to face where it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        bool stopped;
        public float speed = 3.5f, stoppingDistance;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public float remainingDistance => target == null ? 0 : Vector3.Distance(transform.position, target.Value);

        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() => stopped = false;

        /// <summary>True unless an enabled obstacle stands across the straight way.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            Vector3 from = transform.position;
            // The path argument is never filled here, unlike Unity, which writes the route's
            // corners into it.
            return !Host.Live<NavMeshObstacle>().Any(o =>
            {
                var cross = Physics.Cross(from, targetPosition - from, o.transform.position + o.center, o.size);
                return o.enabled && cross != null && cross.Value.exit >= 0 && cross.Value.enter <= 1;
            });
        }

        internal override void Tick()
        {
            if (!enabled || stopped || target == null) { velocity = Vector3.zero; return; }
            Vector3 way = target.Value - transform.position;
            float step = speed * Time.deltaTime;
            velocity = way.magnitude > step ? way.normalized * speed : Vector3.zero;
            transform.position = way.magnitude > step ? transform.position + way.normalized * step : target.Value;
            way.y = 0;
            if (way.magnitude > 1e-3f) transform.rotation = Quaternion.LookRotation(way);
        }
    }
}

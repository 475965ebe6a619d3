// Stand-in for Unity's UnityEngine (written from the game's calls): a rigid body with just enough physics for a kicked ball.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class SphereCollider : Collider { public float radius = 0.11f; }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag;
        public bool useGravity = true, isKinematic;
        bool onGround;
        static GameObject terrain;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 f, ForceMode m = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            velocity += m == ForceMode.Force ? f * dt / mass : m == ForceMode.Acceleration ? f * dt : m == ForceMode.Impulse ? f / mass : f;
        }
        public void AddTorque(Vector3 t, ForceMode m = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            angularVelocity += m == ForceMode.Force ? t * dt / mass : m == ForceMode.Acceleration ? t * dt : m == ForceMode.Impulse ? t / mass : t;
        }

        // gravity; on meeting the ground a lossy bounce (below 2 m/s none) and OnCollisionEnter with "Terrain"; rolling friction until it stops
        internal override void FixedTick(float dt)
        {
            if (isKinematic) { onGround = false; return; }
            var sc = GetComponent<SphereCollider>();
            var r = sc != null ? sc.radius * transform.lossyScale.y : 0.11f;
            if (useGravity && !(onGround && velocity.y <= 0)) velocity += new Vector3(0, -9.81f, 0) * dt;
            if (drag > 0) velocity *= 1f / (1 + drag * dt);
            var p = transform.position + velocity * dt;
            if (p.y > r + 0.001f) onGround = false;
            if (p.y <= r)
            {
                p.y = r;
                if (!onGround)
                {
                    onGround = true;
                    if (velocity.y < -2f) { velocity.y = -velocity.y * 0.4f; velocity.x *= 0.9f; velocity.z *= 0.9f; onGround = false; }
                    else velocity.y = 0;
                    var t = GameObject.Find("Terrain");
                    if (t == null) { if (terrain == null) { Runtime.makingAsset = true; terrain = new GameObject("Terrain"); Runtime.makingAsset = false; } t = terrain; }
                    var c = new Collision { gameObject = t };
                    foreach (var b in GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Runtime.Call(b, "OnCollisionEnter", c);
                }
            }
            if (onGround && velocity.y <= 0)
            {
                velocity.y = 0;
                var h = new Vector3(velocity.x, 0, velocity.z); var s = h.magnitude;
                var ns = s - (0.4f + 0.3f * s) * dt;
                if (ns < 0.05f) { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
                else { velocity = h * (ns / s); angularVelocity = Vector3.Cross(Vector3.up, velocity) / r; }
            }
            transform.position = p;
            var w = angularVelocity.magnitude;
            if (w > 1e-4f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}

// Stand-in for Unity's UnityEngine (written from the game's calls): a rigid body with just enough physics for a kicked ball.
namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class SphereCollider : Collider { public float radius = 0.11f; }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        bool onGround;
        // an impulse (the one mode the game uses) on a body of mass 1
        public void AddTorque(Vector3 t, ForceMode m)
        {
            if (!isKinematic) angularVelocity += t;
        }

        // gravity; on meeting the ground a lossy bounce (below 2 m/s none) and OnCollisionEnter with "Terrain"; rolling friction until it stops
        internal override void FixedTick(float dt)
        {
            if (isKinematic) { onGround = false; return; }
            var sc = GetComponent<SphereCollider>();
            var r = sc != null ? sc.radius * transform.lossyScale.y : 0.11f;
            if (!(onGround && velocity.y <= 0)) velocity += new Vector3(0, -9.81f, 0) * dt;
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
                    var c = new Collision { gameObject = GameObject.Find("Terrain") };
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

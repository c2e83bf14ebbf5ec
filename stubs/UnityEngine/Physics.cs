// Stand-in for Unity's engine (Unity does not run here): 2D colliders, bodies, contacts and point queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		internal virtual bool contains(Vector2 p) => false;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float world_radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override bool contains(Vector2 p) => Vector2.Distance(p, transform.position) <= world_radius;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal Vector2 half { get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) * 0.5f; } }
		internal override bool contains(Vector2 p)
		{
			Vector2 c = transform.position, h = half;
			return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
		}
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// angularVelocity is stored but never turns the body here, unlike Unity.
		/// </summary>
		public float mass = 1, gravityScale = 1, angularVelocity;
		public Vector2 velocity;
		public bool isKinematic;
		[NonSerialized] internal Vector2 force;
		[NonSerialized] internal int still_steps;

		// a force acts over one physics step
		public void AddForce(Vector2 f) { force += f; }
		/// <summary>
		/// Ten straight slow steps count as asleep here; Unity uses its sleep tolerance and time to
		/// sleep.
		/// </summary>
		public bool IsSleeping() => still_steps >= 10;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		const float touch = 0.005f;

		static IEnumerable<Collider2D> colliders() => Player.objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

		// a point query: the scripts pass a zero direction; the collider nearest the camera comes first
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// Direction and distance are ignored here; Unity casts along the direction up to the
			// distance.
			return new RaycastHit2D
			{
				collider = colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.contains(origin))
					.OrderBy(c => c.transform.position.z).FirstOrDefault()
			};
		}

		// moves the bodies; a new contact with a non-trigger collider bounces the body and tells both objects
		internal static void step(float dt)
		{
			Collider2D[] all = colliders().ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var fresh = new List<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D body in Player.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.isKinematic).ToArray())
			{
				body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
				body.force = Vector2.zero;
				CircleCollider2D own = body.GetComponent<CircleCollider2D>();
				// Only a circle collider makes a body solid here; a body with just a box passes
				// through everything, unlike Unity.
				bool solid = own && own.enabled && !own.isTrigger;
				int n = Math.Max(1, (int)Math.Ceiling(body.velocity.magnitude * dt / 0.05f));
				for (int i = 0; i < n; i++)
				{
					body.transform.position += (Vector3)(body.velocity * (dt / n));
					if (!solid) continue;
					bool hit = false;
					foreach (Collider2D other in all)
					{
						// Triggers are skipped, so OnTriggerEnter2D is never sent, where Unity
						// would send it.
						if (other.gameObject == body.gameObject || other.isTrigger || !other.enabled || !other.gameObject.activeInHierarchy) continue;
						if (!overlap(own, other, out Vector2 normal, out float depth)) continue;
						var key = (own, other);
						now.Add(key);
						if (depth > 0)
						{
							body.transform.position += (Vector3)(normal * depth);
							float vn = Vector2.Dot(body.velocity, normal);
							float bounce = own.sharedMaterial ? own.sharedMaterial.bounciness : 0;
							if (vn < 0) body.velocity -= normal * (vn * (1 + bounce));
						}
						if (!touching.Contains(key) && !fresh.Contains(key)) { fresh.Add(key); hit = true; }
					}
					if (hit) break;
				}
				body.still_steps = body.velocity.magnitude < 0.05f ? body.still_steps + 1 : 0;
			}
			touching = now;
			foreach (var (a, b) in fresh)
			{
				a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
				b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
			}
		}

		static bool overlap(CircleCollider2D a, Collider2D b, out Vector2 normal, out float depth)
		{
			Vector2 c = a.transform.position, p = b.transform.position;
			float r = a.world_radius;
			normal = Vector2.zero; depth = 0;
			if (b is CircleCollider2D cb)
			{
				Vector2 d = c - p;
				float dist = d.magnitude, sum = r + cb.world_radius;
				if (dist >= sum + touch) return false;
				normal = dist > 1e-6f ? d / dist : new Vector2(0, 1);
				depth = sum - dist;
				return true;
			}
			if (b is BoxCollider2D bb)
			{
				Vector2 h = bb.half;
				Vector2 near = new Vector2(Mathf.Clamp(c.x, p.x - h.x, p.x + h.x), Mathf.Clamp(c.y, p.y - h.y, p.y + h.y));
				Vector2 d = c - near;
				float dist = d.magnitude;
				if (dist > 1e-6f)
				{
					if (dist >= r + touch) return false;
					normal = d / dist;
					depth = r - dist;
					return true;
				}
				float dx = h.x - Math.Abs(c.x - p.x), dy = h.y - Math.Abs(c.y - p.y);
				if (dx < dy) { normal = new Vector2(Math.Sign(c.x - p.x) >= 0 ? 1 : -1, 0); depth = dx + r; }
				else { normal = new Vector2(0, Math.Sign(c.y - p.y) >= 0 ? 1 : -1); depth = dy + r; }
				return true;
			}
			return false;
		}
	}
}

// A stand-in for Unity's engine (namespace UnityEngine): colliders, rigidbodies, raycasts, triggers
// and collisions, on oriented boxes and world bounding boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual Vector3 HalfSize { get { return new Vector3(0.5f, 1, 0.5f); } }
		internal virtual Quaternion Rotation { get { return Quaternion.identity; } }

		// The world bounding box, as a centre and half extents.
		internal void Bounds (out Vector3 center, out Vector3 extents)
		{
			center = Center;
			Vector3 h = HalfSize;
			Quaternion q = Rotation;
			Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
			extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
		}
		// Whether the two bounding boxes overlap by more than margin; a negative margin counts
		// boxes that touch or lie that close. Triggers count touching, as Unity's contact offset
		// does, which is why ghosts shrink their boxes.
		internal bool Overlaps (Collider other, float margin)
		{
			Vector3 c1, e1, c2, e2;
			Bounds(out c1, out e1);
			other.Bounds(out c2, out e2);
			for (int i = 0; i < 3; i++)
				if (Math.Abs(c1[i] - c2[i]) >= e1[i] + e2[i] - margin) return false;
			return true;
		}
		// The entry distance of a ray into the oriented box, or -1 when it misses or starts inside.
		internal float Intersect (Vector3 origin, Vector3 direction, out Vector3 normal)
		{
			normal = Vector3.zero;
			Quaternion inv = Quaternion.Inverse(Rotation);
			Vector3 h = HalfSize, o = inv * (origin - Center), d = inv * direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i]) > h[i]) return -1;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (axis < 0 || near > far || near < 0) return -1;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0 ? -1 : 1;
			normal = Rotation * n;
			return near;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override Vector3 HalfSize { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }
		internal override Quaternion Rotation { get { return transform.rotation; } }
	}

	public class CharacterController : Collider
	{
		// An upright box of radius 0.5 and height 2; moves its object and tells it what it touches.
		public void Move (Vector3 motion)
		{
			// Unlike Unity's CharacterController, a capsule that stops or slides at solid
			// colliders, this one is a box that moves the whole motion through anything and only
			// reports the solids it then overlaps.
			transform.position += motion;
			foreach (Collider c in Physics.Colliders().Where(c => !c.isTrigger && c.gameObject != gameObject && Overlaps(c, -0.01f)).ToList())
				Host.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c });
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool freezeRotation;
		public float mass = 1;
		/// <summary>
		/// Always zero in this stub, whereas Unity works the centre of mass out from the body's
		/// colliders.
		/// </summary>
		public Vector3 centerOfMass { get { return Vector3.zero; } }
		public Vector3 position { get { return transform.position; } }
		public void AddForce (Vector3 force) { velocity += force * Time.deltaTime / mass; }
		/// <summary>
		/// Does nothing in this stub, where bodies never sleep; in Unity it wakes a sleeping body.
		/// </summary>
		public void WakeUp () { }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask (int v) { LayerMask m; m.value = v; return m; }
		public static implicit operator int (LayerMask m) { return m.value; }
		static List<string> names;
		// Layer names come from the project's settings, in Unity's own text form.
		public static int NameToLayer (string layerName)
		{
			if (names == null)
			{
				names = new List<string>();
				bool inLayers = false;
				foreach (string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
				{
					if (inLayers && line.TrimStart().StartsWith("-")) names.Add(line.Trim().Substring(1).Trim());
					else inLayers = line.Trim() == "layers:";
				}
			}
			return names.IndexOf(layerName);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();
		internal static HashSet<(Collider, Collider)> Triggers = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders ()
		{
			return Host.Objects.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.destroyed);
		}

		// The nearest hit within maxDistance; a collider that holds the origin is not hit.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 n;
				float t = c.Intersect(origin, direction, out n);
				if (t >= 0 && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c, point = origin + direction * t, normal = n, distance = t };
				}
			}
			return hitInfo.collider != null;
		}
		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		internal static void Step ()
		{
			List<Collider> all = Colliders().ToList();
			foreach (Rigidbody body in all.Select(c => c.GetComponent<Rigidbody>()).Distinct().Where(b => b != null && !b.isKinematic).ToList())
			{
				body.velocity += Gravity * Time.deltaTime;
				Collider own = body.GetComponent<Collider>();
				Vector3 start = body.transform.position, motion = body.velocity * Time.deltaTime;
				// What it already overlaps does not hold it back, so that it can get out.
				List<Collider> solid = all.Where(c => !c.isTrigger && c.gameObject != body.gameObject && !own.Overlaps(c, 0.0001f)).ToList();
				body.transform.position = start + motion;
				List<Collider> hit = solid.Where(c => own.Overlaps(c, 0.0001f)).ToList();
				if (hit.Count == 0) continue;
				float free = 0, blocked = 1;
				for (int i = 0; i < 12; i++)
				{
					float mid = (free + blocked) / 2;
					body.transform.position = start + motion * mid;
					if (hit.Any(c => own.Overlaps(c, 0.0001f))) blocked = mid; else free = mid;
				}
				body.transform.position = start + motion * free;
				body.velocity = Vector3.zero;
				foreach (Collider c in hit)
					if (Contacts.Add((own, c)))
					{
						// Only OnCollisionEnter is sent here, while Unity also sends
						// OnCollisionStay and OnCollisionExit, and a blocked body here loses all
						// its velocity at once.
						Host.Send(body.gameObject, "OnCollisionEnter", new Collision { collider = c });
						Host.Send(c.gameObject, "OnCollisionEnter", new Collision { collider = own });
					}
			}
			Contacts.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed || !p.Item1.Overlaps(p.Item2, -0.01f));

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in all.Where(c => c.isTrigger))
				foreach (Collider c in all)
					if (c.gameObject != t.gameObject && !now.Contains((c, t)) && t.Overlaps(c, -0.001f)) now.Add((t, c));
			foreach ((Collider, Collider) p in Triggers.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))))
			{
				Host.Send(p.Item1.gameObject, "OnTriggerExit", p.Item2);
				Host.Send(p.Item2.gameObject, "OnTriggerExit", p.Item1);
			}
			// No OnTriggerEnter is sent: a new overlap gets OnTriggerStay from its first step,
			// where Unity sends OnTriggerEnter first, and this stub needs no rigidbody on either
			// side, which Unity does.
			foreach ((Collider, Collider) p in now)
			{
				Host.Send(p.Item1.gameObject, "OnTriggerStay", p.Item2);
				Host.Send(p.Item2.gameObject, "OnTriggerStay", p.Item1);
			}
			Triggers = now;
		}
	}
}

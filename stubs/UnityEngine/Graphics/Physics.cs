// Stand-in for UnityEngine.Physics, Collider, BoxCollider, SphereCollider and RaycastHit: rays are cast against the
// colliders of the active scene objects (boxes as their world bounds, spheres as spheres); no bodies move.
using System.Collections.Generic;
using System.Linq;
using UnityStubs;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}

	public partial class Collider : Component
	{
		// Unity's serialized fields, carried by Instantiate.
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Where the ray first meets this collider, within maxDistance.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!Intersect(ray, out distance, out normal) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { m_Collider = this, m_Distance = distance, m_Point = ray.GetPoint(distance), m_Normal = normal };
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { return IntersectBox(bounds, ray, out distance, out normal); }

		// The slab test against an axis-aligned box; a ray starting inside hits at distance 0.
		internal static bool IntersectBox(Bounds b, Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			// A ray that starts inside the box counts as a hit at distance 0 with a zero normal
			// here, while Unity's physics raycasts don't detect a collider that contains the ray's
			// origin.
			distance = Mathf.Max(tMin, 0f);
			if (axis >= 0 && tMin >= 0f) normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return true;
		}
	}

	public partial class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// The world box around the transformed local box.
		public override Bounds bounds
		{
			get
			{
				// For a rotated box, this axis-aligned hull is larger than the box, so rays can
				// hit its empty corners here, whereas Unity's BoxCollider is hit only on the
				// rotated box itself.
				Vector3 e = size * 0.5f;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					Vector3 w = transform.TransformPoint(corner);
					if (i == 0) { min = w; max = w; continue; }
					min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
					max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public partial class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		private float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c, d = ray.direction;
			float r = WorldRadius;
			float b = oc.x * d.x + oc.y * d.y + oc.z * d.z;
			float cc = oc.x * oc.x + oc.y * oc.y + oc.z * oc.z - r * r;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float sq = (float)System.Math.Sqrt(disc);
			float t = -b - sq;
			if (t < 0f) t = -b + sq;
			if (t < 0f) return false;
			// A ray that starts inside the sphere is reported as a hit at distance 0 here, while
			// Unity's physics raycasts skip a collider that contains the ray's origin.
			distance = cc <= 0f ? 0f : t;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		public static bool queriesHitTriggers { get; set; } = true;

		// Enabled colliders on active scene objects whose layer is in the mask, nearest hit first.
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in EngineLoop.AllSceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!c.enabled || (c.isTrigger && !queriesHitTriggers)) continue;
					RaycastHit hit;
					if (c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
				}
			}
			// Hits are sorted nearest first here, and Raycast relies on that to pick hits[0];
			// Unity's RaycastAll makes no promise about the order of its hits.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }

		public static bool Raycast(Ray ray) { RaycastHit hit; return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
	}
}

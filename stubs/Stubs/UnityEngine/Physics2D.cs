// Stand-in for the Unity engine: 2D colliders and the circle-cast query against boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		[SerializeField] private Vector2 m_Offset;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

		internal override void OnAttached() { Physics2D.s_Colliders.Add(this); }
		internal override void OnDetached() { Physics2D.s_Colliders.Remove(this); }

		// Sweeps a circle (origin, unit direction) and reports its first contact within maxDistance.
		internal abstract bool CircleCast(Vector2 origin, float radius, Vector2 direction, float maxDistance, out RaycastHit2D hit);
	}

	// A box of size (before scale) around offset, placed by the transform's position, lossy scale
	// and rotation about z.
	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		private void GetWorldBox(out Vector2 center, out Vector2 axisX, out Vector2 axisY, out float halfX, out float halfY)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(offset);
			center = new Vector2(c.x, c.y);
			Vector3 r = t.rotation * Vector3.right;
			axisX = new Vector2(r.x, r.y);
			if (axisX.sqrMagnitude < 1e-12f) axisX = Vector2.right;
			axisX.Normalize();
			axisY = new Vector2(-axisX.y, axisX.x);
			Vector3 scale = t.lossyScale;
			halfX = Math.Abs(m_Size.x * scale.x) * 0.5f;
			halfY = Math.Abs(m_Size.y * scale.y) * 0.5f;
		}

		// Axis-aligned world box around the (possibly rotated) collider; zero depth at the object's z.
		public Bounds bounds
		{
			get
			{
				GetWorldBox(out Vector2 center, out Vector2 ax, out Vector2 ay, out float hx, out float hy);
				float ex = Math.Abs(ax.x) * hx + Math.Abs(ay.x) * hy;
				float ey = Math.Abs(ax.y) * hx + Math.Abs(ay.y) * hy;
				return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(ex * 2f, ey * 2f, 0f));
			}
		}

		// Works in the box's own frame against the box grown by the radius (a rounded rectangle):
		// face contacts give the face normal, corner contacts the normal from the corner to the centre.
		// Starting inside gives distance 0 with the normal against the direction; starting just
		// touching counts only when moving into the box.
		internal override bool CircleCast(Vector2 origin, float radius, Vector2 direction, float maxDistance, out RaycastHit2D hit)
		{
			hit = default(RaycastHit2D);
			GetWorldBox(out Vector2 center, out Vector2 ax, out Vector2 ay, out float hx, out float hy);
			Vector2 rel = origin - center;
			Vector2 p = new Vector2(Vector2.Dot(rel, ax), Vector2.Dot(rel, ay));
			Vector2 d = new Vector2(Vector2.Dot(direction, ax), Vector2.Dot(direction, ay));
			const float skin = 1e-4f;

			Vector2 closest = new Vector2(Mathf.Clamp(p.x, -hx, hx), Mathf.Clamp(p.y, -hy, hy));
			Vector2 away = p - closest;
			float dist = away.magnitude;
			bool inside = Math.Abs(p.x) <= hx && Math.Abs(p.y) <= hy;
			if (inside || dist < radius - skin)
			{
				hit = MakeHit(origin, -direction, 0f);
				return true;
			}
			if (dist <= radius + skin)
			{
				Vector2 n = away / dist;
				if (Vector2.Dot(n, d) >= 0f) return false;
				hit = MakeHit(origin, ax * n.x + ay * n.y, 0f);
				return true;
			}

			float best = float.PositiveInfinity;
			Vector2 bestNormal = Vector2.zero;

			// Faces of the box pushed out by the radius.
			if (d.x > 0f && p.x <= -hx - radius) TryFace((-hx - radius - p.x) / d.x, p.y, d.y, hy, new Vector2(-1f, 0f), ref best, ref bestNormal);
			if (d.x < 0f && p.x >= hx + radius) TryFace((hx + radius - p.x) / d.x, p.y, d.y, hy, new Vector2(1f, 0f), ref best, ref bestNormal);
			if (d.y > 0f && p.y <= -hy - radius) TryFace((-hy - radius - p.y) / d.y, p.x, d.x, hx, new Vector2(0f, -1f), ref best, ref bestNormal);
			if (d.y < 0f && p.y >= hy + radius) TryFace((hy + radius - p.y) / d.y, p.x, d.x, hx, new Vector2(0f, 1f), ref best, ref bestNormal);

			// Corners.
			for (int i = 0; i < 4; i++)
			{
				Vector2 corner = new Vector2((i & 1) == 0 ? -hx : hx, (i & 2) == 0 ? -hy : hy);
				Vector2 m = p - corner;
				float a = Vector2.Dot(d, d);
				float b = Vector2.Dot(m, d);
				float c = Vector2.Dot(m, m) - radius * radius;
				float disc = b * b - a * c;
				if (a <= 0f || disc < 0f) continue;
				float t = (-b - (float)Math.Sqrt(disc)) / a;
				if (t < 0f || t >= best) continue;
				Vector2 s = p + d * t;
				if (s.x * Math.Sign(corner.x) < hx - skin || s.y * Math.Sign(corner.y) < hy - skin) continue;
				best = t;
				bestNormal = (s - corner).normalized;
			}

			if (float.IsPositiveInfinity(best) || best > maxDistance) return false;
			Vector2 centroid = origin + direction * best;
			Vector2 worldNormal = ax * bestNormal.x + ay * bestNormal.y;
			hit = MakeHit(centroid, worldNormal, best);
			return true;
		}

		private static void TryFace(float t, float along, float alongDir, float half, Vector2 normal, ref float best, ref Vector2 bestNormal)
		{
			if (t < 0f || t >= best) return;
			float at = along + alongDir * t;
			if (at < -half || at > half) return;
			best = t;
			bestNormal = normal;
		}

		private RaycastHit2D MakeHit(Vector2 centroid, Vector2 normal, float distance)
		{
			RaycastHit2D hit = new RaycastHit2D();
			hit.m_Collider = this;
			hit.m_Centroid = centroid;
			hit.m_Normal = normal;
			hit.m_Distance = distance;
			return hit;
		}
	}

	public struct RaycastHit2D
	{
		internal Vector2 m_Centroid;
		internal Vector2 m_Normal;
		internal float m_Distance;
		internal Collider2D m_Collider;

		public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
		public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();

		// Every enabled collider on an active object whose layer is in the mask, nearest first;
		// at most results.Length are kept. Returns how many were written.
		public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results,
			float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = CircleCastHits(origin, radius, direction, distance, layerMask);
			int count = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < count; i++) results[i] = hits[i];
			return count;
		}

		private static List<RaycastHit2D> CircleCastHits(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			if (distance < 0f) distance = 0f;
			foreach (Collider2D collider in s_Colliders.ToArray())
			{
				if (collider.m_Destroyed || !collider.enabled || !collider.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				if (collider.CircleCast(origin, radius, dir, distance, out RaycastHit2D hit)) hits.Add(hit);
			}
			// Stable: equal distances keep the colliders' creation order.
			List<RaycastHit2D> sorted = new List<RaycastHit2D>(hits.Count);
			foreach (RaycastHit2D h in hits)
			{
				int i = sorted.Count;
				while (i > 0 && sorted[i - 1].distance > h.distance) i--;
				sorted.Insert(i, h);
			}
			return sorted;
		}
	}
}

// Stand-in for UnityEngine's physics queries that src/ calls: BoxCollider and
// Physics.RaycastAll, a real ray test against the oriented boxes of active objects in the masked
// layers, nearest first; LayerMask over the project's layer table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Distance along the ray to the box, or -1; a ray starting inside the box misses it, as in Unity.</summary>
		internal float Intersect(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + direction) - o;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
			float[] c = { center.x, center.y, center.z }, h = { Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f, Math.Abs(size.z) / 2f };
			bool inside = true;
			float near = 0f, far = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float lo = c[i] - h[i], hi = c[i] + h[i];
				if (oo[i] < lo || oo[i] > hi) inside = false;
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < lo || oo[i] > hi) return -1f;
					continue;
				}
				float t1 = (lo - oo[i]) / dd[i], t2 = (hi - oo[i]) / dd[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return -1f;
			}
			return inside ? -1f : near;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject root in Engine.Roots())
				foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>())
				{
					if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
					float d = box.Intersect(origin, dir, distance);
					if (d >= 0f) hits.Add(new RaycastHit { collider = box, distance = d });
				}
			return hits.OrderBy(x => x.distance).ToArray();
		}
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Piece", "Checker", "Deleted" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
	}
}

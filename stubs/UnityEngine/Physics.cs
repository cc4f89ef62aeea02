// Stand-in for the Unity engine's physics: box colliders, the CharacterController, rays and
// sphere casts against the boxes of the active scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	/// <summary>
	/// A box: a unit cube in its transform's space.
	/// </summary>
	public class Collider : Component
	{
		internal virtual Vector3 halfSize { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		public bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Cast(ray, 0, maxDistance, out hit);
		}

		/// <summary>
		/// A ray, or with a radius a sphere, against the box; a cast that starts inside misses.
		/// </summary>
		internal bool Cast (Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float near = float.MinValue, far = float.MaxValue;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				Vector3 unit = Vector3.zero;
				unit[i] = 1;
				float h = halfSize[i] + radius / (transform.TransformPoint(unit) - transform.TransformPoint(Vector3.zero)).magnitude;
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -h || o[i] > h)
					{
						return false;
					}
					continue;
				}
				float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
				if (a > b)
				{
					float swap = a;
					a = b;
					b = swap;
				}
				if (a > near)
				{
					near = a;
					axis = i;
				}
				far = System.Math.Min(far, b);
			}
			if (near > far || near < 0 || near > maxDistance)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0 ? -1 : 1;
			hit.normal = (transform.rotation * n).normalized;
			hit.point = ray.origin + ray.direction * near - hit.normal * radius;
			hit.distance = near;
			hit.collider = this;
			return true;
		}

		internal void Bounds (out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 h = halfSize;
				Vector3 c = transform.TransformPoint(new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				for (int a = 0; a < 3; a++)
				{
					min[a] = System.Math.Min(min[a], c[a]);
					max[a] = System.Math.Max(max[a], c[a]);
				}
			}
		}
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>
	/// A 1 x 2 x 1 box centred on its transform that slides against the other boxes.
	/// </summary>
	public class CharacterController : Collider
	{
		public bool isGrounded;

		internal override Vector3 halfSize { get { return new Vector3(0.5f, 1, 0.5f); } }

		/// <summary>
		/// Moves one axis at a time, each stopped at the first box in the way; grounded when the
		/// downward part is stopped.
		/// </summary>
		public void Move (Vector3 motion)
		{
			isGrounded = false;
			for (int axis = 0; axis < 3; axis++)
			{
				float d = motion[axis];
				Vector3 min, max, otherMin, otherMax;
				Bounds(out min, out max);
				foreach (Collider c in Physics.Colliders(Physics.DefaultRaycastLayers))
				{
					c.Bounds(out otherMin, out otherMax);
					bool across = c != this;
					for (int a = 0; a < 3; a++)
					{
						across &= a == axis || (min[a] < otherMax[a] - 1e-4f && max[a] > otherMin[a] + 1e-4f);
					}
					if (across && d > 0 && max[axis] <= otherMin[axis] + 1e-4f)
					{
						d = System.Math.Min(d, otherMin[axis] - max[axis]);
					}
					if (across && d < 0 && min[axis] >= otherMax[axis] - 1e-4f)
					{
						d = System.Math.Max(d, otherMax[axis] - min[axis]);
					}
				}
				if (axis == 1 && motion.y < 0 && d > motion.y)
				{
					isGrounded = true;
				}
				Vector3 p = transform.position;
				p[axis] += d;
				transform.position = p;
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		internal static IEnumerable<Collider> Colliders (int layerMask)
		{
			foreach (GameObject g in GameObject.scene.ToArray())
			{
				Collider c = g.GetComponent<Collider>();
				if (c != null && g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
				{
					yield return c;
				}
			}
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, 0, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// The nearest hit of the sphere moved along the direction.
		/// </summary>
		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Cast(new Ray(origin, direction), radius, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}

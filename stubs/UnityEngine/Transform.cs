// Stand-in for UnityEngine.Transform and RectTransform: the parent/child hierarchy with real vector and
// quaternion math between local and world space.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each transform stores its local position, rotation and scale along with a parent link. World
	/// values are built by composing up the parent chain in TransformPoint and rotation, and
	/// setting a world value inverts that chain. SetParent keeps both children lists in step and
	/// tells Host when active-in-hierarchy changes.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		Quaternion rotationLocal = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Unity normalizes the rotation it is given; a zero quaternion becomes the identity.
		public Quaternion localRotation
		{
			get { return rotationLocal; }
			set
			{
				float m = (float)System.Math.Sqrt(Quaternion.Dot(value, value));
				rotationLocal = m < 1e-6f ? Quaternion.identity : new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m);
			}
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			// Only position and rotation are kept: localScale is left as it was, unlike Unity,
			// which also adjusts it to keep the world scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (was != gameObject.activeInHierarchy) Host.HierarchyActivated(gameObject, !was);
		}

		// Unity replaces the Transform of an object that is given a RectTransform: this one takes its place.
		internal void TakePlaceOf(Transform old)
		{
			localPosition = old.localPosition; rotationLocal = old.rotationLocal; localScale = old.localScale;
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			foreach (Transform c in old.children) c.parentTransform = this;
			children.AddRange(old.children);
			old.children.Clear();
		}

		internal void SetParentQuietly(Transform p)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 d = Quaternion.Inverse(localRotation) * (q - localPosition);
			return new Vector3(d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
		}
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.SelfAndDescendants(includeInactive)) yield return d;
		}
		internal T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}
		internal T GetComponentInParent<T>()
		{
			for (Transform t = this; t != null; t = t.parentTransform)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && t.gameObject.activeInHierarchy) return c;
			}
			return default(T);
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// anchoredPosition here is simply localPosition, with no regard for anchors or pivot,
		/// unlike Unity, where it is measured from the anchor point.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }
	}
}

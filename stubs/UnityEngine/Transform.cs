// Stand-in for UnityEngine.Transform (Unity is not here): position, rotation and scale local to the parent,
// and the world values worked out through the parent chain.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// World position and rotation are worked out through the parent chain on each read. Unlike
	/// Unity, reparenting with worldPositionStays keeps the world position and rotation but leaves
	/// localScale as it was.
	/// </summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		// Keeps the world position and rotation, as Unity's parent setter does.
		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 p = position;
			Quaternion r = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) {
				position = p;
				rotation = r;
			}
			gameObject.Sync();
		}
		internal Transform Root() { return _parent == null ? this : _parent.Root(); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This gives a new default Matrix4x4 whatever the transform, where Unity gives the
		/// transform's actual matrix.
		/// </summary>
		public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4(); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, position);
			return _parent == null ? p : _parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 position) {
			if (_parent != null) position = _parent.InverseTransformPoint(position);
			Vector3 p = Quaternion.Inverse(localRotation) * (position - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void LookAt(Transform target, Vector3 worldUp) { rotation = Quaternion.LookRotation(target.position - position, worldUp); }
	}
}

// Stand-in for UnityEngine.GameObject (Unity is not here): a scene object holding its Transform and
// components. Awake and OnEnable run when it is (or becomes) active; a prefab (CreatePrefab) never runs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		internal bool active = true, prefab;
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			all.Add(this);
		}

		// Stand-in addition: an asset, as a prefab in the project: never in the scene, nothing runs on it.
		public static GameObject CreatePrefab(string name) {
			GameObject g = new GameObject(name);
			g.prefab = true;
			return g;
		}

		public Transform transform { get { return _transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return Chain() && !_transform.Root().gameObject.prefab; } }
		internal bool Chain() {
			for (Transform t = _transform; t != null; t = t.parent) if (!t.gameObject.active) return false;
			return true;
		}

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Sync();
		}

		// Brings every MonoBehaviour below here in line with its activity (Awake, OnEnable, OnDisable).
		internal void Sync() {
			if (destroyed) return;
			foreach (Component c in comps.ToArray()) {
				if (c is MonoBehaviour) ((MonoBehaviour)c).Sync();
			}
			foreach (Transform t in _transform.children.ToArray()) t.gameObject.Sync();
		}

		void Attach(Component c) {
			c.go = this;
			comps.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null) {
				Serializer.Load(m, false);
				MonoBehaviour.all.Add(m);
				m.Sync();
			}
			return c;
		}

		// The clone of this hierarchy, without its fields yet and asleep (Object.Instantiate finishes it).
		internal GameObject Copy(Dictionary<Object, Object> map, Transform parent) {
			GameObject g = new GameObject(name);
			g.tag = tag;
			g.layer = layer;
			g.active = active;
			map[this] = g;
			map[_transform] = g._transform;
			g._transform.SetParent(parent, false);
			g._transform.localPosition = _transform.localPosition;
			g._transform.localRotation = _transform.localRotation;
			g._transform.localScale = _transform.localScale;
			foreach (Component c in comps) {
				if (c == _transform) continue;
				Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.Shallow();
				g.Attach(n);
				map[c] = n;
				if (n is MonoBehaviour) MonoBehaviour.all.Add((MonoBehaviour)n);
			}
			foreach (Transform t in _transform.children) t.gameObject.Copy(map, g._transform);
			return g;
		}

		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>() {
			List<T> r = new List<T>();
			foreach (Component c in comps) if (c is T) r.Add((T)(object)c);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>() {
			T[] r = GetComponentsInChildren<T>();
			return r.Length > 0 ? r[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> r = new List<T>();
			Collect(r, includeInactive);
			return r.ToArray();
		}
		void Collect<T>(List<T> r, bool includeInactive) {
			if (!includeInactive && !Chain()) return;
			r.AddRange(GetComponents<T>());
			foreach (Transform t in _transform.children) t.gameObject.Collect(r, includeInactive);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = _transform; t != null; t = t.parent) {
				T c = t.gameObject.Chain() ? t.gameObject.GetComponent<T>() : default(T);
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// A name holding '/' is compared whole here, unlike Unity, which reads such a name as a
		/// path down through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject g in all) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// for a tag missing from the project's tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return all.FindAll(delegate(GameObject g) { return g.tag == tag && g.activeInHierarchy; }).ToArray();
		}

		// Calls the method so named on every MonoBehaviour here (enabled or not), passing value if it takes one.
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in comps.ToArray()) {
					if (c is MonoBehaviour && ((MonoBehaviour)c).Call(methodName, new object[] { value })) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}

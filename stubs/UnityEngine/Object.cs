// Stand-in for UnityEngine.Object (Unity is not here): the base of everything Unity owns. A destroyed object
// equals null and converts to false; Destroy takes effect at the end of the frame; Instantiate clones.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int _lastId;
		internal static List<Object> pending = new List<Object>();
		int _id = ++_lastId;
		string _name = "";
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : _name; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else _name = value; }
		}

		public int GetInstanceID() { return _id; }
		public override int GetHashCode() { return _id; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object exists) { return exists != null; }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		// Clones the whole GameObject of a GameObject or Component (see Serializer for the fields), then wakes it.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			Component oc = original as Component;
			GameObject og = oc != null ? oc.gameObject : original as GameObject;
			if (og == null) {
				// Cloning anything but a GameObject or Component uses MemberwiseClone here, so
				// reference fields stay shared. A cloned Material keeps its source's property
				// table, whereas a Unity clone has its own.
				Object o = original.Shallow();
				o._name = original._name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject g = og.Copy(map, null);
			foreach (KeyValuePair<Object, Object> p in map) {
				if (p.Key is Component && !(p.Key is Transform)) Serializer.Copy(p.Key, p.Value, map);
			}
			g.name = og.name + "(Clone)";
			g.transform.localPosition = place ? position : og.transform.position;
			g.transform.localRotation = place ? rotation : og.transform.rotation;
			g.Sync();
			return oc != null ? map[oc] : g;
		}

		internal Object Shallow() {
			Object o = (Object)MemberwiseClone();
			o._id = ++_lastId;
			return o;
		}

		public static void Destroy(Object obj) {
			if (obj != null && !pending.Contains(obj)) pending.Add(obj);
		}

		internal static void DestroyPending() {
			while (pending.Count > 0) {
				Object o = pending[0];
				pending.RemoveAt(0);
				Kill(o);
			}
		}

		// OnDisable and OnDestroy (only on what was awake), then gone: children, components, the object.
		static void Kill(Object o) {
			if (o == null) return;
			GameObject g = o as GameObject;
			MonoBehaviour m = o as MonoBehaviour;
			if (g != null) {
				foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
				foreach (Component c in g.comps.ToArray()) Kill(c);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				GameObject.all.Remove(g);
			} else if (m != null) {
				if (m.running) {
					m.running = false;
					m.Call("OnDisable", MonoBehaviour.none);
				}
				m.StopAllCoroutines();
				if (m.awoken) m.Call("OnDestroy", MonoBehaviour.none);
			}
			// Destroying a Transform here marks it destroyed while its GameObject lives on. Unity
			// instead logs an error and keeps the Transform.
			if (o is Component && !(o is Transform)) ((Component)o).gameObject.comps.Remove((Component)o);
			o.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> r = new List<T>();
			foreach (GameObject g in GameObject.all) {
				if (g.activeInHierarchy) r.AddRange(g.GetComponents<T>());
			}
			return r.ToArray();
		}
	}
}

// Stand-in for Unity's serializer and ISerializationCallbackReceiver (Unity is not here). What Unity's loader
// does to a component from a scene: serialized fields (public or [SerializeField], not [NonSerialized]) of a
// [Serializable] class type get an instance when null, arrays and lists an empty one, strings "", then
// OnAfterDeserialize runs. What Instantiate copies: serialized fields, deep for those classes, arrays and
// lists, with references into the cloned hierarchy remapped; Unity's own components copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public interface ISerializationCallbackReceiver {
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	internal static class Serializer {
		const int MaxDepth = 10;
		static Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

		internal static void Load(MonoBehaviour m, bool callback) { Members(m, 0, callback); }

		static void Members(object o, int depth, bool callback) {
			foreach (FieldInfo f in Fields(o.GetType())) {
				if (!f.FieldType.IsValueType) f.SetValue(o, Load(f.FieldType, f.GetValue(o), depth + 1, callback));
			}
			if (callback && o is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
		}

		static object Load(Type t, object v, int depth, bool callback) {
			if (t == typeof(string)) return v ?? "";
			if (depth > MaxDepth) return v;
			Type e = Element(t);
			if (e != null) {
				IList list = (IList)v ?? (t.IsArray ? Array.CreateInstance(e, 0) : (IList)Activator.CreateInstance(t));
				if (!e.IsValueType) for (int i = 0; i < list.Count; i++) list[i] = Load(e, list[i], depth + 1, callback);
				return list;
			}
			if (IsData(t)) {
				if (v == null) v = New(t);
				Members(v, depth, callback);
			}
			return v;
		}

		internal static void Copy(Object from, Object to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
			if (from is MonoBehaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null || v is string || v.GetType().IsValueType || depth > MaxDepth) return v;
			Object o = v as Object;
			if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
			Type t = v.GetType(), e = Element(t);
			if (e != null) {
				IList from = (IList)v, list = t.IsArray ? Array.CreateInstance(e, from.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < from.Count; i++) {
					object c = Copy(from[i], map, depth + 1);
					if (t.IsArray) list[i] = c; else list.Add(c);
				}
				return list;
			}
			if (!IsData(t)) return v;
			object r = New(t);
			foreach (FieldInfo f in Fields(t)) f.SetValue(r, Copy(f.GetValue(v), map, depth + 1));
			return r;
		}

		// The fields Unity keeps: of a script or data class the serialized ones; of Unity's own components all.
		static List<FieldInfo> Fields(Type type) {
			List<FieldInfo> r;
			if (_fields.TryGetValue(type, out r)) return r;
			r = new List<FieldInfo>();
			bool all = typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type);
			for (Type t = type; t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (all || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) r.Add(f);
				}
			}
			return _fields[type] = r;
		}

		static bool Serializable(Type t) {
			Type e = Element(t);
			if (e != null) return Element(e) == null && Serializable(e);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsData(t);
		}

		// The element type of an array or List<T>, else null.
		static Type Element(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		// A [Serializable] class of the game's (not .NET's), which Unity stores by value.
		static bool IsData(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		// A new instance by its parameterless constructor; a class without one is made uninitialized, as Unity does.
		static object New(Type t) {
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}

// Stand-in for UnityEngine.MonoBehaviour (Unity is not here): a script. Its messages (Awake, Start, Update,
// OnEnable, ...) are found by name on its class and base classes, public or not, and called by GameObject
// and PlayerLoop; an exception in one is logged, as Unity does. Coroutines run in PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal static readonly object[] none = new object[0];
		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		internal bool awoken, running, started;

		// Awake the first time the object is active, then OnEnable/OnDisable as it turns on and off; an
		// inactive object keeps no coroutines.
		internal void Sync() {
			if (destroyed) return;
			if (!awoken && gameObject.activeInHierarchy) {
				awoken = true;
				Serializer.Load(this, true);
				Call("Awake", none);
			}
			bool run = !destroyed && enabled && gameObject.activeInHierarchy;
			if (run != running) {
				running = run;
				Call(run ? "OnEnable" : "OnDisable", none);
			}
			if (!gameObject.activeInHierarchy) StopAllCoroutines();
		}

		// Calls the message if the class has it (taking args, or nothing); an IEnumerator it returns runs as a coroutine.
		internal bool Call(string message, object[] args) {
			MethodInfo m = Method(GetType(), message, args.Length);
			if (m == null) return false;
			try {
				IEnumerator routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
				if (routine != null) StartCoroutine(routine);
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name, int argc) {
			string key = type.FullName + ":" + name + argc;
			MethodInfo found;
			if (_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name == name && n <= argc && (found == null || n == argc)) found = m;
				}
			}
			return _methods[key] = found;
		}

		// Runs the routine at once up to its first yield, as Unity does; an inactive object cannot start one.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Coroutine.all.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in Coroutine.all) if ((object)c.owner == this && c.root == routine) c.done = true;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in Coroutine.all) if ((object)c.owner == this) c.done = true;
		}
	}
}

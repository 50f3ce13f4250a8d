// Stand-in for Unity's Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and WaitForFixedUpdate
// (Unity is not here): a running routine with its stack of nested IEnumerators; PlayerLoop resumes it when
// what it yielded is over (null and the rest: the next frame after Update).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal const int Frame = 0, Fixed = 1, EndOfFrame = 2;
		internal static List<Coroutine> all = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal bool done;
		Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		float _until;
		int _frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			root = routine;
			_stack.Push(routine);
		}

		// Moves on to the next yield; a yielded IEnumerator runs inside this one until it ends.
		internal void Step() {
			while (!done) {
				IEnumerator e = _stack.Peek();
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception x) {
					Debug.LogException(x);
					done = true;
					return;
				}
				if (!more) {
					_stack.Pop();
					if (_stack.Count == 0) done = true;
					continue;
				}
				_wait = e.Current;
				if (_wait is IEnumerator) {
					_stack.Push((IEnumerator)_wait);
					continue;
				}
				_frame = Time.frameCount;
				if (_wait is WaitForSeconds) _until = Time.time + ((WaitForSeconds)_wait).seconds;
				return;
			}
		}

		bool Ready(int phase) {
			if (_wait is WaitForFixedUpdate) return phase == Fixed;
			if (_wait is WaitForEndOfFrame) return phase == EndOfFrame;
			if (phase != Frame || _frame >= Time.frameCount) return false;
			if (_wait is WaitForSeconds) return Time.time >= _until;
			return !(_wait is Coroutine) || ((Coroutine)_wait).done;
		}

		// Resumes, once each, the routines that were waiting for this point of the frame.
		internal static void Run(int phase) {
			foreach (Coroutine c in all.ToArray()) if (!c.done && c.Ready(phase)) c.Step();
			all.RemoveAll(delegate(Coroutine c) { return c.done; });
		}
	}
}

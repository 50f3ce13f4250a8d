// Stand-in for Unity's PropertyAttribute, SerializeField and ExecuteInEditMode (Unity is not here): markers;
// SerializeField makes a private field serialized (see Serializer), the others only mark for the editor.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	public sealed class ExecuteInEditMode : Attribute {
	}
}

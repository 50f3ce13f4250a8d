// Stand-in for UnityEngine.Behaviour (Unity is not here): a component that can be switched off; switching a
// MonoBehaviour runs its OnEnable or OnDisable.
namespace UnityEngine {
	public class Behaviour : Component {
		internal bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; if (this is MonoBehaviour) ((MonoBehaviour)this).Sync(); }
		}
	}
}

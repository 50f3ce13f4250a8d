/*
 * Stands in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaProxy).
 * There is no Java side here: calls into Java objects do nothing, so no proxy is ever called back.
 */
namespace UnityEngine {

	public class AndroidJavaObject {
		public AndroidJavaObject(string className, params object[] args) {
		}

		public void Call(string methodName, params object[] args) {
		}
	}

	public class AndroidJavaProxy {
		public AndroidJavaProxy(string javaInterface) {
		}
	}
}

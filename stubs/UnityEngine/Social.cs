// Stand-in for Unity's Social and its SocialPlatforms interfaces (Unity is not here): no platform
// account is signed in, so the local user has no name.
namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	public interface ILocalUser {
		string userName { get; }
		bool authenticated { get; }
	}
}

namespace UnityEngine {
	public static class Social {
		class NoPlatform : SocialPlatforms.ISocialPlatform, SocialPlatforms.ILocalUser {
			public SocialPlatforms.ILocalUser localUser { get { return this; } }
			public string userName { get { return null; } }
			public bool authenticated { get { return false; } }
		}

		public static SocialPlatforms.ISocialPlatform Active = new NoPlatform();
	}
}

// Stand-in for UnityEngine.SystemInfo and DeviceType (Unity is not here): a desktop whose id is a stable hash
// of the machine and user names.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo {
		public static DeviceType deviceType = DeviceType.Desktop;
		public static string deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}
}

// Engine members added for the plug-in stand-ins' callers: SystemInfo.deviceUniqueIdentifier (AdmobMgr's ad request).
using System;

namespace UnityEngine {
	public static partial class SystemInfo {
		public static string deviceUniqueIdentifier {
			get { return Environment.MachineName; }
		}
	}
}

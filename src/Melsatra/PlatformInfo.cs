/*
 * Serializable product name, application name and bundle identifier fields shared by per-store
 * subclasses; the Android, Amazon and iOS types add nothing and differ only by type.
 */
using System;

namespace Melsatra {
#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable 0649
    [Serializable]
	public abstract class PlatformInfo
	{
		public string ProductName = string.Empty;
		public string ApplicationName = string.Empty;
		public string BundleIdentifier = string.Empty;
	}

    [Serializable]
	public class AndroidPlatformInfo : PlatformInfo
	{}

    [Serializable]
	public class AmazonPlatformInfo : PlatformInfo
	{}

    [Serializable]
	public class IosPlatformInfo : PlatformInfo
	{}
}

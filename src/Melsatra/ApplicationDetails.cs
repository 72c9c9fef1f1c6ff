/*
 * Serializable per-build settings plus a static registry that maps a skin key to its settings.
 * Callers Add a preset per key and set CurrentSkin before reading CurrentDetails, which looks the
 * key up and throws if it is missing. Product name, application name and bundle identifier all
 * come from the Android info block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Melsatra {
#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable 0649
    [Serializable]
	public class ApplicationDetails
	{
		/// <summary>
		/// Shared by all instances; Add throws on a duplicate key and Get throws
		/// KeyNotFoundException on an unknown one, so Has can be checked first.
		/// </summary>
		static private readonly Dictionary<object, ApplicationDetails> Presets = new Dictionary<object, ApplicationDetails>();

		public bool EnableCheat;
		public bool EnableFirstOpenStats = true;

		public bool EnablePassIAPPanel;

		public IosPlatformInfo IosInfo;
		public AndroidPlatformInfo AndroidInfo;
		public AmazonPlatformInfo AmazonInfo;

		public string SkinName = string.Empty;

		public string ApplicationVersion = string.Empty;
		public int BundleVersionCode = 1;

		public string CompanyName = string.Empty;

		public ApplicationDetails()
		{}

		/// <summary>
		/// Always AndroidInfo; the name properties below read through it, so it must be non-null
		/// before they are used.
		/// </summary>
		public PlatformInfo PlatformInfo { get { return AndroidInfo; } }
		public string ProductName { get { return this.PlatformInfo.ProductName; } }
		public string ApplicationName { get{ return this.PlatformInfo.ApplicationName;} }
		public string ApplicationFullName {
            get { return ApplicationName + "-" + ApplicationVersion; }
		}
		public string BundleIdentifier {
			get { return this.PlatformInfo.BundleIdentifier;}
		}

		public IList<int> GetApplicationVersion() {
			return GetApplicationVersion(this.ApplicationVersion);
		}

		public static bool Has(object skin) { return Presets.ContainsKey(skin); }
		public static void Add(object skin, ApplicationDetails details) { Presets.Add(skin, details);}
		public static ApplicationDetails Get(object skin) { return Presets[skin]; }
		public static object CurrentSkin { get; set; }

		public static ApplicationDetails CurrentDetails { get { return Get(CurrentSkin); } }

        /// <summary>
        /// version takes the form of [major].[minor].[inc], for example: 1.0.3
        /// and will return array of [1,0,3]
        /// where 0s are added if the original version string doesn't have values on
        /// that section
        /// </summary>
        public static IList<int> GetApplicationVersion(string version)
		{
			// Null or empty reads as "0.0.0"; int.Parse throws FormatException on a non-numeric
			// part such as "1.0b".
			if (string.IsNullOrEmpty(version))
			{
				version = "0.0.0";
			}
			var result = new List<int>();
			var versions = version.Split(new[] { '.' });
			foreach (string ver in versions)
			{
				result.Add(int.Parse(ver));
			}

			for (int i = result.Count; i < 3; i++) result.Add(0);

			return result;
		}
    }
}

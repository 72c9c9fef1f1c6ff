/*
 * Extends ApplicationDetails with an Android IAP key and per-platform plugin settings, and exposes
 * IronSource values derived from them.
 */
using UnityEngine;
using Melsatra;
using System;

/// <summary>
/// Project SPECIFIC Init well-known key strings.
/// </summary>
[Serializable]
public class ProjectApplicationDetails : ApplicationDetails
{
    public string AndroidIapKey;

    public PluginInfo IosPluginInfo;
    public PluginInfo AndroidPluginInfo;
    public PluginInfo AmazonPluginInfo;

    public new static ProjectApplicationDetails CurrentDetails { get { return (ProjectApplicationDetails)ApplicationDetails.CurrentDetails; } }

    /// <summary>
    /// Reads AndroidPluginInfo only, whatever the platform.
    /// </summary>
    public IronSourceInfo IronSourceInfo { get { return AndroidPluginInfo.IronSourceInfo; } }

    public string DefaultAdZoneKey
    {
        get
        {
            // Gives the first zone's ID, or an empty string when the array is empty; ZoneInfo must
            // be non-null.
            if (IronSourceInfo.ZoneInfo.Length > 0)
                return IronSourceInfo.ZoneInfo[0].ZoneID;
            else
                return string.Empty;
        }
    }
}

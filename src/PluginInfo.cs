using UnityEngine;
using Melsatra;
using System;

//
// Note : this file store custom plugin info from ApplicationDetails class.
//

[Serializable]
public class PluginInfo
{
    /// <summary>
    /// Null when no IronSource settings are present.
    /// </summary>
    public IronSourceInfo IronSourceInfo;
}

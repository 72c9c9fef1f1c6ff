/*
 * Serializable holders for an IronSource app id and its named ad zones.
 */
using UnityEngine;
using Melsatra;
using System;

[Serializable]
public class IronSourceInfo
{
    public string AppId;
    public IronSourceZoneInfo[] ZoneInfo;
}

[Serializable]
public class IronSourceZoneInfo
{
    public string Name;
    public string ZoneID;
}

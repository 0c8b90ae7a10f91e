/*
 * Exposes Unity's per-device unique identifier through a static read-only property.
 */
using UnityEngine;

public class DeviceUtil
{
    public static string DeviceIdentifier
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}

/*
 * Fills the shared infoData when Init is called. Device and app details come from Unity's
 * SystemInfo and Application, followed by a timestamp and then a sign computed from that
 * timestamp, so time must be set before sign.
 */
using UnityEngine;

/// <summary>
/// 获取设备系统信息
/// </summary>
public static class GetSystemInfoData
{
    public static SystemInfoData infoData = new SystemInfoData();

    public static void Init()
    {
        infoData.deviceId = SystemInfo.deviceUniqueIdentifier;
        infoData.deviceModel = SystemInfo.deviceModel;
        infoData.deviceName = SystemInfo.deviceName;
        infoData.operatingSystem = SystemInfo.operatingSystem;
        infoData.processorType = SystemInfo.processorType;
        infoData.systemMemorySize = SystemInfo.systemMemorySize;
        infoData.appVersion = Application.version;
        infoData.time = Utility.GetTimeStamps();
        infoData.sign = Utility.UserMd5Post(infoData.time);
    }
}

/*
 * Gathers device and GPU details into a nested dictionary, schedules and cancels Android alarms
 * through a native Java object, and resolves a host name to one IP address. deviceInfo and
 * supportTexture are each built on first read and then cached for the life of the process, and
 * deviceInfo embeds the texture list. The alarm helpers share one lazily created Java object and a
 * list of request codes, so CleanAllNotification only cancels codes that went through
 * NotificationMessage after that object was created.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using UnityEngine;

public class AlmeRexUtil {
    /// <summary>
    /// Cache for deviceInfo; stays null until the first read of the property.
    /// </summary>
    private static Dictionary<string, object> _deviceInfo;
    public static Dictionary<string, object> deviceInfo {
        get {
            if (_deviceInfo == null) {
                // Built once; later reads return this same dictionary, so a caller that modifies
                // it changes what every other reader sees.
                _deviceInfo = new Dictionary<string, object> {
                    { "os", SystemInfo.operatingSystem },
                    { "processor", SystemInfo.processorType },
                    { "device", new Dictionary<string, string> {
                            { "name", SystemInfo.deviceName },
                            { "model", SystemInfo.deviceModel },
                            { "uid", SystemInfo.deviceUniqueIdentifier }
                        }
                    },
                    { "graphics_device", new Dictionary<string, object> {
                            { "name", SystemInfo.graphicsDeviceName },
                            { "vendor", SystemInfo.graphicsDeviceVendor },
                            { "version", SystemInfo.graphicsDeviceVersion },
                            { "supportTexture", supportTexture }
                        }
                    }
                };
            }
            return _deviceInfo;
        }
    }



    public enum NotificationType {
        /** 體力值 */
        AP_FULL = 0,
        /** 戰友點數 */
        EP_FULL
    };
    /// <summary>
    /// Created on the first NotificationMessage call. While it is null, CleanNotification does
    /// nothing.
    /// </summary>
    private static AndroidJavaObject nativeObj = null;
    /// <summary>
    /// Request codes that have alarms scheduled, each stored once, so CleanAllNotification knows
    /// what to cancel.
    /// </summary>
    private static List<int> notificationList = new List<int>();
    public static void NotificationCreate(NotificationType type, int waitSec) {

    }

    /// <summary>
    /// Creates the Java object on first use, asks it to start an alarm for requestCode after
    /// waitSec seconds, then records the code.
    /// </summary>
    private static void NotificationMessage(int requestCode, string name, string title, string label,int waitSec) {
        if (nativeObj == null) {
            notificationList.Clear();
            nativeObj = new AndroidJavaObject("com.zenvafen.notification.AlarmReceiver");
        }
        nativeObj.CallStatic("startAlarm", requestCode, name, title, label, waitSec);
        // Scheduling the same code twice leaves one entry, so cancelling it later needs only one
        // call.
        if (notificationList.FindIndex(t => t == requestCode) == -1) {
            notificationList.Add(requestCode);
        }
    }

    /// <summary>
    /// Cancels one alarm and drops its code from the list. The call is skipped when no Java object
    /// exists yet.
    /// </summary>
    private static void CleanNotification(int requestCode) {
        if (nativeObj != null) {
            nativeObj.CallStatic("cleanAlarm", requestCode);
            notificationList.Remove(requestCode);
        }
    }
    public static void CleanAllNotification() {
        // Runs from the end because CleanNotification removes the current entry; walking forwards
        // would skip the element that shifts into the freed slot.
        for (int i = notificationList.Count - 1; i >= 0; i--) {
            CleanNotification(notificationList[i]);
        }
    }

    private static List<string> _supportTexture;
    /// <summary>
    /// Names of the listed ETC2 and ASTC formats this GPU supports, for example ["ETC2_RGB",
    /// "ASTC_RGB_4x4"]. Checked once and cached.
    /// </summary>
    public static List<string> supportTexture {
        get {
            if (_supportTexture == null) {
                TextureFormat[] formats = new[] {
                    TextureFormat.ETC2_RGB,
                    TextureFormat.ETC2_RGBA1,
                    TextureFormat.ETC2_RGBA8,
                    TextureFormat.ASTC_RGB_4x4,
                    TextureFormat.ASTC_RGB_5x5,
                    TextureFormat.ASTC_RGB_6x6,
                    TextureFormat.ASTC_RGBA_4x4,
                    TextureFormat.ASTC_RGBA_5x5,
                    TextureFormat.ASTC_RGBA_6x6,
                };
                _supportTexture = new List<string>();
                foreach (TextureFormat format in formats) {
                    if (SystemInfo.SupportsTextureFormat(format)) {
                        _supportTexture.Add(format.ToString());
                    }
                }
            }
            return _supportTexture;
        }
    }

    /// <summary>
    /// Returns the last IPv4 or IPv6 address DNS gives for host, or IPAddress.None if it gives
    /// neither.
    /// </summary>
    public static IPAddress resolveHost(string host, string port) {
        IPAddress address = IPAddress.None;
        IPAddress[] addresses = Dns.GetHostAddresses(host);
        foreach (IPAddress ip in addresses) {
            switch (ip.AddressFamily) {
                case AddressFamily.InterNetwork:
                case AddressFamily.InterNetworkV6:
                    // No early exit, so a later match replaces an earlier one: for [IPv4, IPv6]
                    // the IPv6 address is returned.
                    address = ip;
                    break;
            }
        }
        return address;
    }
}

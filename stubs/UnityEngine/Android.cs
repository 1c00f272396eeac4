// Stand-in for Unity's Android bridge (AndroidJavaObject/AndroidJavaClass/AndroidJNI) and a plain stand-in of the phone:
// it answers the plugin classes the scripts name (com.finger.wwg.*). WeChat is reported installed; its login and share
// call back the way the phone plugin does, through the object "PluginReceiveManager"; a payment never completes
// (billing answers unpaid); clipboard, notifications and installs are recorded and do nothing else.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class Phone
    {
        /// <summary>Every plugin call, as "class.method(args)", for the log and for tests.</summary>
        public static readonly List<string> calls = new List<string>();
        public static string clipboard = "";

        static void sendToUnity(string objectName, string method, string arg)
        {
            SynchronizationContext.Current.Post(_ =>
            {
                var go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(method, arg);
            }, null);
        }

        internal static object call(string cls, string method, object[] args)
        {
            var text = cls + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a))) + ")";
            calls.Add(text);
            Debug.Log("Phone: " + text);
            switch (cls + "." + method)
            {
                case "com.finger.wwg.wxapi.WeiXinController.isWXInstalled": return true;
                case "com.finger.wwg.wxapi.WeiXinController.loginWX":
                    // The user agrees in WeChat; the plugin hands back an authorization code, new at each login, also across app starts.
                    sendToUnity("PluginReceiveManager", "weixinLoginTokenCallback", "code" + Guid.NewGuid().ToString("N") + "-" + SystemInfo.deviceUniqueIdentifier);
                    return null;
                case "com.finger.wwg.wxapi.WeiXinController.WXShare":
                    sendToUnity("PluginReceiveManager", "WeiXinShareCallBack", "OK");
                    return null;
                case "com.finger.wwg.Aliyun.AVMPActivity.GetKey":
                    return new[] { "raw-" + SystemInfo.deviceUniqueIdentifier, "sign-" + SystemInfo.deviceUniqueIdentifier.Length };
                case "com.finger.wwg.ClipboardTools.copyTextToClipboard":
                    clipboard = Convert.ToString(args[0]);
                    return null;
            }
            // Payments (payWX, AliPay), notifications, alarms and installs are recorded only.
            return null;
        }
    }

    public partial class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { Phone.call(className, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return convert<T>(Phone.call(className, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Phone.call(className, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return convert<T>(Phone.call(className, methodName, args)); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T val) { }
        public void Dispose() { }
        static T convert<T>(object value) { return value is T ? (T)value : default(T); }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public partial class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }

    public static partial class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}

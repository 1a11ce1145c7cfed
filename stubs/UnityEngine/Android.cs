// Stand-in of the Android device under the Unity engine's AndroidJavaClass/AndroidJavaObject: the
// current activity, its package manager, intents, startActivity (recorded and logged) and the intent
// the activity was last opened with. AndroidDevice is the host's side of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        /// <summary>Packages the device has installed.</summary>
        public static readonly HashSet<string> installed = new HashSet<string>();

        /// <summary>Intents handed to startActivity, in order.</summary>
        public static readonly List<AndroidJavaObject> started = new List<AndroidJavaObject>();

        internal static AndroidJavaObject activity;

        /// <summary>The app is opened again by another app with an intent carrying this text.</summary>
        public static void OpenWith(string extraText)
        {
            Activity().fields["intent"] = new AndroidJavaObject("android.content.Intent")
                .Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", extraText);
        }

        internal static AndroidJavaObject Activity()
        {
            if (activity == null)
            {
                activity = new AndroidJavaObject("android.app.Activity");
                activity.fields["intent"] = new AndroidJavaObject("android.content.Intent");
            }
            return activity;
        }

        internal static void Reset()
        {
            installed.Clear();
            started.Clear();
            activity = null;
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (args.Length > 0) fields["value"] = args[0];
        }

        public void Call(string method, params object[] args) { Call<object>(method, args); }

        public T Call<T>(string method, params object[] args)
        {
            switch (className + "." + method)
            {
                case "android.app.Activity.getPackageManager": return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.app.Activity.getIntent": return (T)fields["intent"];
                case "android.app.Activity.startActivity":
                    AndroidDevice.started.Add((AndroidJavaObject)args[0]);
                    Debug.Log("startActivity: " + args[0]);
                    return default(T);
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    return AndroidDevice.installed.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
                case "android.content.Intent.setAction": fields["action"] = args[0]; return (T)(object)this;
                case "android.content.Intent.setData": fields["data"] = args[0]; return (T)(object)this;
                case "android.content.Intent.setType": fields["type"] = args[0]; return (T)(object)this;
                case "android.content.Intent.setFlags": fields["flags"] = args[0]; return (T)(object)this;
                case "android.content.Intent.putExtra": extras[(string)args[0]] = args[1]; return (T)(object)this;
                case "android.content.Intent.getStringExtra": return extras.TryGetValue((string)args[0], out object v) ? (T)v : default(T);
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            if (className + "." + method == "android.net.Uri.parse") return (T)(object)new AndroidJavaObject("android.net.Uri", args[0]);
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
        }

        public T GetStatic<T>(string field)
        {
            switch (className + "." + field)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)AndroidDevice.Activity();
                case "android.content.Intent.EXTRA_TEXT": return (T)(object)"android.intent.extra.TEXT";
            }
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + field);
        }

        public override string ToString()
        {
            IEnumerable<string> parts = fields.Select(f => f.Key + "=" + f.Value).Concat(extras.Select(e => "extra " + e.Key + "=" + e.Value));
            return className + " { " + string.Join(", ", parts) + " }";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

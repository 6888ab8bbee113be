// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject and the phone's Java side behind them: a phone with no network, no store and no ad; AndroidPhone lets a test set answers and send messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className ?? "";
            AndroidPhone.Log(m_ClassName, "<init>", args);
        }
        protected AndroidJavaObject(string className, bool quiet) { m_ClassName = className ?? ""; }

        public void Call(string methodName, params object[] args) { AndroidPhone.Invoke(m_ClassName, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return AndroidPhone.Invoke<T>(m_ClassName, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { AndroidPhone.Invoke(m_ClassName, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return AndroidPhone.Invoke<T>(m_ClassName, methodName, args); }
        public T Get<T>(string fieldName) { return AndroidPhone.Invoke<T>(m_ClassName, fieldName, new object[0]); }
        public T GetStatic<T>(string fieldName) { return AndroidPhone.Invoke<T>(m_ClassName, fieldName, new object[0]); }
        public void Set<T>(string fieldName, T val) { AndroidPhone.Log(m_ClassName, fieldName, new object[] { val }); }
        public void SetStatic<T>(string fieldName, T val) { AndroidPhone.Log(m_ClassName, fieldName, new object[] { val }); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    // The phone's Java side, and the test API. A call answers what a test set with Answer(method, value), else the
    // phone's own answer: getVersionName Application.version, isNotificationOn what setIsNotificationOn last set (kept
    // in the profile folder, Application.persistentDataPath/notification_on, across runs), and what the JSON file named
    // by the environment variable UNITY_PHONE_ANSWERS gives ({"method": value}, as Answer would set it; never
    // buyCoins, getRemoveAdsUnlocked, isNoAdsPriceSku or verifyGiftCode); else default(T) ("" for a string).
    // buyCoins(sku) is answered a second later through the message the Java side sends:
    // PaymentController.PaymentFailure(sku) (PaymentSuccess if a test answered "buyCoins" with true).
    // verifyGiftCode(code) with the server's json if a test answered "verifyGiftCode" with it: then
    // GiftCodeManager.OnGiftCodeVerificationCallback(json) on a later frame; else, with no network,
    // GiftCodeManager.OnGiftCodeVerificationError a second later. Ads: none is ever loaded; nothing is sent.
    public static class AndroidPhone
    {
        public static List<string> Calls = new List<string>();
        static readonly Dictionary<string, object> s_Answers = new Dictionary<string, object>();
        static Dictionary<string, object> s_FileAnswers;   // from UNITY_PHONE_ANSWERS, read once
        static readonly string[] s_NeverFromFile = { "buyCoins", "getRemoveAdsUnlocked", "isNoAdsPriceSku", "verifyGiftCode" };
        static string NotificationFile { get { return Path.Combine(Application.persistentDataPath, "notification_on"); } }
        static List<KeyValuePair<float, string[]>> s_Queue = new List<KeyValuePair<float, string[]>>();   // (due time, [object, method, message])
        static bool s_Hooked;

        // what CallStatic<T>(javaMethod, ...) returns from now on (any class)
        public static void Answer(string javaMethod, object value) { s_Answers[javaMethod] = value; }

        // UnitySendMessage(gameObjectName, method, message): delivered on the next frame, as Unity delivers the Java side's messages
        public static void Send(string gameObjectName, string method, string message) { Send(gameObjectName, method, message, 0f); }

        // ... or after that much time (the store's purchase sheet stays up a while before it answers)
        static void Send(string gameObjectName, string method, string message, float after)
        {
            Hook();
            s_Queue.Add(new KeyValuePair<float, string[]>(Time.unscaledTime + after, new[] { gameObjectName, method, message ?? "" }));
        }

        static string s_Toast;
        static float s_ToastAt;
        // the toast on the screen now, or null
        internal static string ShownToast() { return s_Toast != null && Time.unscaledTime >= s_ToastAt && Time.unscaledTime - s_ToastAt < 2f ? s_Toast : null; }

        public static void Reset()
        {
            s_Toast = null;
            Calls = new List<string>();
            s_Answers.Clear();
            s_Queue.Clear();
        }

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            PlayerLoop.Update += Deliver;
            PlayerLoop.Reset += () => s_Queue.Clear();
        }

        static void Deliver()
        {
            if (s_Queue.Count == 0) return;
            float t = Time.unscaledTime;
            var now = s_Queue.FindAll(m => m.Key <= t);
            s_Queue.RemoveAll(m => m.Key <= t);
            foreach (var m in now)
            {
                var go = GameObject.Find(m.Value[0]);
                if (go == null) { Debug.LogError("UnitySendMessage: object " + m.Value[0] + " not found"); continue; }
                var msg = m.Value;
                Engine.Safe(() => go.SendMessage(msg[1], msg[2], SendMessageOptions.RequireReceiver));
            }
        }

        internal static void Log(string className, string method, object[] args)
        {
            var cls = className.Substring(className.LastIndexOf('.') + 1);
            Calls.Add(cls + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(Show)) + ")");
        }
        static string Show(object a)
        {
            if (a == null) return "null";
            if (a is bool) return (bool)a ? "true" : "false";
            return Convert.ToString(a, CultureInfo.InvariantCulture);
        }

        internal static void Invoke(string className, string method, object[] args)
        {
            Log(className, method, args);
            React(method, args);
        }

        internal static T Invoke<T>(string className, string method, object[] args)
        {
            Log(className, method, args);
            React(method, args);
            object v;
            if (s_Answers.TryGetValue(method, out v) || Own(method, out v))
            {
                if (v == null) return default(T);
                if (v is T) return (T)v;
                try { return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture); }
                catch (Exception) { return default(T); }
            }
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }

        // the phone's own answer, where a test set none
        static bool Own(string method, out object v)
        {
            if (method == "getVersionName") { v = Application.version; return true; }
            if (method == "isNotificationOn") { v = File.Exists(NotificationFile) && File.ReadAllText(NotificationFile) == "1"; return true; }
            if (s_FileAnswers == null)
            {
                s_FileAnswers = new Dictionary<string, object>();
                var path = Environment.GetEnvironmentVariable("UNITY_PHONE_ANSWERS");
                if (!string.IsNullOrEmpty(path))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
                        if (!s_NeverFromFile.Contains(p.Name))
                            s_FileAnswers[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                                : p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetDouble()
                                : p.Value.ValueKind == JsonValueKind.True || p.Value.ValueKind == JsonValueKind.False ? (object)p.Value.GetBoolean()
                                : p.Value.GetRawText();
            }
            return s_FileAnswers.TryGetValue(method, out v);
        }

        // what the Java side sends back for the calls that answer through a message
        static void React(string method, object[] args)
        {
            string first = args != null && args.Length > 0 && args[0] != null ? Convert.ToString(args[0], CultureInfo.InvariantCulture) : "";
            object v;
            switch (method)
            {
                case "buyCoins":
                    bool paid = s_Answers.TryGetValue("buyCoins", out v) && v is bool && (bool)v;
                    Send("PaymentController", paid ? "PaymentSuccess" : "PaymentFailure", first, 1f);
                    break;
                case "showToast":   // the phone shows the text for about 2 s (Toast.LENGTH_SHORT); Host.Screen prints it
                    s_Toast = first; s_ToastAt = Time.unscaledTime;
                    break;
                case "verifyGiftCode":
                    if (s_Answers.TryGetValue("verifyGiftCode", out v) && v is string)
                        Send("GiftCodeManager", "OnGiftCodeVerificationCallback", (string)v);
                    else
                        Send("GiftCodeManager", "OnGiftCodeVerificationError", "", 1f);   // no network
                    break;
                case "setIsNotificationOn":
                    File.WriteAllText(NotificationFile, first);
                    break;
            }
        }
    }
}

// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and for the phone's
// activity behind com.unity3d.player.UnityPlayer.currentActivity. Other Java classes log the
// methods called on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;
        internal object m_target;

        internal AndroidJavaObject(string className, object target)
        {
            m_className = className;
            m_target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            // On a class handle an instance call goes to the java.lang.Class object, which has no such method.
            if (this is AndroidJavaClass)
                throw new MissingMethodException(m_className, "non-static " + methodName);
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("currentActivity", EngineHost.Activity);
            throw new MissingFieldException(m_className, fieldName);
        }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo m = m_target == null ? null : m_target.GetType().GetMethod(methodName);
            if (m == null)
            {
                Debug.Log("[android] " + m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
                return null;
            }
            return m.Invoke(m_target, args);
        }

        public override string ToString() { return m_className; }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null) { }
    }

    /// <summary>The phone's activity: the methods the app calls on it.</summary>
    public class AndroidActivity
    {
        /// <summary>The channel the app was published on; a setting of the host.</summary>
        public string ChannelId = "local";

        /// <summary>The pictures saved to the gallery.</summary>
        public readonly List<string> Gallery = new List<string>();

        public string getUUID() { return SystemInfo.deviceUniqueIdentifier; }

        public string GetUmengChannelID() { return ChannelId; }

        public void SaveImageToGallery(string path)
        {
            Gallery.Add(path);
            Debug.Log("[android] saved to the gallery: " + path);
        }

        /// <summary>Shares the picture and answers, as the real activity does, by a message to the
        /// GameMain object's onShareResultMessage.</summary>
        public void sharePictureToWX(string path)
        {
            string result = File.Exists(path) ? "success" : "fail";
            Debug.Log("[android] share to WeChat: " + path + " -> " + result);
            EngineHost.SendMessageNextFrame("GameMain", "onShareResultMessage", result);
        }

        public void openWX() { Debug.Log("[android] open WeChat"); }
    }
}

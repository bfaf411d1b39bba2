// Stand-in for Unity's services (UnityEngine): Time, Screen, touch Input, Debug, Application, PlayerPrefs kept
// in a plain text file, AudioSource and Animator that record their state, and the Android bridge
// (AndroidJavaClass, AndroidJavaObject) to a stand-in activity that logs each call and answers a purchase
// unpaid. Nothing is played, drawn, opened or fetched.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        public static int height
        {
            get { return 600; }
        }
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
    }

    /// <summary>A touch screen: a tap is the mouse button down and touch 0, for one frame.</summary>
    public static class Input
    {
        static Vector3? pendingTap;
        static bool pendingOverUI;
        static bool tapped;
        internal static bool overUI;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return tapped ? 1 : 0; }
        }

        /// <summary>For the host: a tap at world point (x, 0, z) in the next frame, maybe landing on the UI.</summary>
        public static void Tap(float x, float z, bool onUI)
        {
            pendingTap = new Vector3(x, z, 0f);
            pendingOverUI = onUI;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && tapped;
        }

        public static Touch GetTouch(int index)
        {
            if (!tapped || index != 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch();
        }

        internal static void Clear()
        {
            pendingTap = null;
            tapped = false;
        }

        internal static void NextFrame()
        {
            tapped = pendingTap.HasValue;
            overUI = tapped && pendingOverUI;
            mousePosition = pendingTap ?? mousePosition;
            pendingTap = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Write(exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
        }
    }

    public static class Application
    {
        /// <summary>Logs the address; no browser is started and nothing is fetched.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }

    /// <summary>Ints by key, kept in a plain text file (one "key=value" a line) when the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        /// <summary>For the host: reads the prefs from that file and saves them there; null keeps them in memory.</summary>
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (file != null && File.Exists(file))
            {
                foreach (string[] pair in File.ReadAllLines(file).Select(l => l.Split('=')).Where(p => p.Length == 2))
                {
                    values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool paused;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>For the host: the state that Play last named.</summary>
        public string currentState { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }

    /// <summary>The stand-in activity: it logs each call with its arguments.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Unpaid unless a test's own call sets it; nothing in the game or the example does.</summary>
        public static bool answerPaid;

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Activity." + methodName + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>A purchase asked for with Call&lt;bool&gt; is answered unpaid (false).</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            object answer = answerPaid;
            return answer is T paid ? paid : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }
    }
}

// Stand-in for the Unity engine's static services: time, input, screen, application, preferences, logging, web requests and the social platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape
    }

    public enum Space
    {
        World,
        Self
    }

    public enum FFTWindow
    {
        Rectangular,
        Triangle,
        Hamming,
        Hanning,
        Blackman,
        BlackmanHarris
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
        }
    }

    // What the host fed for this frame.
    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mousePosition; } }
        public static bool GetMouseButton(int button) { return button == 0 && Host.mouseButton; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseButtonDown; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && Host.escapeUp; }
        public static bool GetButton(string buttonName) { return buttonName == "Horizontal" && Host.horizontal != 0f; }
        /// <summary>
        /// Unlike Unity, where GetButtonDown is true only on the frame the button goes down, this
        /// stub gives true on every frame the axis is held.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return GetButton(buttonName); }
        public static float GetAxisRaw(string axisName) { return axisName == "Horizontal" ? Host.horizontal : 0f; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public static class Application
    {
        internal static int levelToLoad = -1;

        public static int loadedLevel { get; internal set; }
        public static bool isEditor { get; internal set; }
        public static string persistentDataPath { get; internal set; }

        // The load happens at the end of the frame.
        public static void LoadLevel(int index) { levelToLoad = index; }
        public static void LoadLevel(string name) { LoadLevel(Host.scenes.FindIndex(s => s.Key == name)); }
        /// <summary>
        /// Only logs in this stub; Unity's Application.Quit closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
        /// <summary>
        /// Only logs in this stub; Unity's Application.OpenURL opens the address in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Opening " + url); }
    }

    // Kept between runs, as on a device: one file in persistentDataPath, read on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;

        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, int> Ints()
        {
            if(ints == null)
            {
                ints = new Dictionary<string, int>();
                foreach(string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                {
                    int split = line.LastIndexOf('=');
                    ints[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                }
            }
            return ints;
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Ints().TryGetValue(key, out v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Ints()[key] = value;
            File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // There is no network here: a request is done at once with empty text.
    public class WWW
    {
        public WWW(string url)
        {
        }

        public bool isDone { get { return true; } }
        public string text { get { return ""; } }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        // Before a platform is active nobody is signed in.
        public static ILocalUser localUser { get { return Active != null ? Active.localUser : new Nobody(); } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if(Active != null) Active.ReportScore(score, board, callback); else callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if(Active != null) Active.ReportProgress(achievementID, progress, callback); else callback(false);
        }

        public static void ShowLeaderboardUI() { if(Active != null) Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { if(Active != null) Active.ShowAchievementsUI(); }

        class Nobody : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }
    }
}

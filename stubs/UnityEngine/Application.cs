// Stand-in for the Unity engine: Application, Time, Debug, yield instructions, Canvas and Animation.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed per-platform folder; here it is GAME_DATA_DIR or a
                // user-profile folder, created on each read.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ceo-football");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name) => Engine.QueueScene(name, null);
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var op = new AsyncOperation();
            Engine.QueueScene(levelName, op);
            return op;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.FrameStep;
        public static int frameCount => Engine.frame;
    }

    public static class Debug
    {
        /// <summary>
        /// Logs go to standard error, with the level shown by a text prefix instead of Unity's log
        /// type.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<System.Collections.IEnumerator> stack = new System.Collections.Generic.Stack<System.Collections.IEnumerator>();
        internal object waitFor;
        internal double until;
        internal int resumeFrame;
        internal bool done;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class Animation : Behaviour
    {
        public bool Play() => true;
    }
}

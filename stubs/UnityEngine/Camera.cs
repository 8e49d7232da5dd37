// Stands in for Unity's camera, screen, input, application, debug log, scene manager and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera mainCache;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

        // the first active, enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                if (mainCache && mainCache.enabled && mainCache.gameObject.Live && mainCache.tag == "MainCamera") return mainCache;
                mainCache = null;
                foreach (GameObject g in Engine.objects)
                    if (g.tag == "MainCamera" && g.Live && g.GetComponent<Camera>() is Camera c && c.enabled) return mainCache = c;
                return null;
            }
        }

        internal static void ResetMain() => mainCache = null;

        float Aspect => (float)Screen.width / Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // the renderer is not rebuilt: nothing is drawn into targetTexture
        public void Render() { }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = v.z * TanHalf, w = h * Aspect;
            return new Vector3((v.x / w + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalf, w = h * Aspect;
            var v = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless the host sets it. In Unity these report the real window size
        /// and have no setter.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // fed by the host: held keys and buttons; the down/up edges last for the next frame
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) down.Add(key);
            else if (!isHeld && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int button, bool isHeld) => SetKey(KeyCode.Mouse0 + button, isHeld);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        static readonly string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "PapaBlock");
        public static string persistentDataPath { get; set; } = home;
        public static string streamingAssetsPath { get; set; } = Path.Combine(home, "StreamingAssets");

        // host-facing: set once Quit() was called
        public static bool quitRequested { get; set; }

        public static void Quit()
        {
            Engine.Quit();
            quitRequested = true;
        }
    }

    // the log goes to Player.log in the data folder, not to the screen
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        /// <summary>
        /// Draws nothing here; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        static readonly object writing = new object();

        // as in Unity, a log may come from another thread (a task's continuation)
        static void Write(string kind, object message)
        {
            lock (writing)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), kind + message + Environment.NewLine);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.SceneManagement
{
    // scenes are built by the host; the namespace is what the scripts name
    public static class SceneManager { }
}

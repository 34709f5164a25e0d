// Stand-in for UnityEngine's runtime services that the project calls: Time, Debug, Application, Resources,
// Input (fed by the host through Engine), LayerMask, Physics2D (point queries), Camera, Canvas, HeaderAttribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 second, while Unity measures the real time since the last frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
    }

    public static class Application
    {
        public static string dataPath => Environment.CurrentDirectory;
        /// <summary>
        /// One fixed folder under the user profile on every platform, while Unity picks a different
        /// folder per platform.
        /// </summary>
        public static string persistentDataPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "CreatureCreator");
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out var o) ? o as T : null;
    }

    public enum KeyCode { Backspace, LeftShift, A, D, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        internal static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void SetButton(int button, bool down)
        {
            if (down ? buttons.Add(button) : buttons.Remove(button))
                (down ? buttonsDown : buttonsUp).Add(button);
        }
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? keys.Add(key) : keys.Remove(key))
                if (down) keysDown.Add(key);
        }
        public static void SetMouse(Vector3 screenPosition, float scroll = 0)
        {
            mousePosition = screenPosition;
            mouseScrollDelta = new Vector2(0, scroll);
        }
        internal static void EndFrame()
        {
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Wire" };
        /// <summary>
        /// A name that is not in the table adds 1 &lt;&lt; -1, which C# shifts as bit 31, while
        /// Unity skips such names. Repeated names are summed here, while Unity combines them with
        /// OR.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(names, n));
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        /// <summary>
        /// Ignores direction and distance and tests only the origin point against each collider,
        /// while Unity casts a ray along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Collider2D best = null;
            foreach (var c in Engine.Active<Collider2D>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(c.transform.InverseTransformPoint(origin)))
                {
                    float z = c.transform.position.z, bestZ = best ? best.transform.position.z : 0;
                    if (!best || z < bestZ || z == bestZ && c.id > best.id)
                        best = c;
                }
            return new RaycastHit2D { collider = best };
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is always taken as 1280 by 720 pixels, while Unity uses the actual screen
        /// size.
        /// </summary>
        const float Width = 1280, Height = 720;
        public float orthographicSize = 5;
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var p = transform.position;
            float k = 2 * orthographicSize / Height;
            return new Vector3(p.x + (s.x - Width / 2) * k, p.y + (s.y - Height / 2) * k, p.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            float k = Height / (2 * orthographicSize);
            return new Vector3(Width / 2 + (w.x - p.x) * k, Height / 2 + (w.y - p.y) * k, w.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Empty here, while Unity rebuilds the layout of every canvas.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

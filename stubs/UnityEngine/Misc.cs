// Plain stand-in for the Unity engine: input, scenes, camera, sprites, UI, text and post-processing volumes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, A, D, E, S, Space, Escape, LeftArrow, RightArrow, Mouse0, Mouse1 }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(),
            nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        /// <summary>The mouse in screen pixels.</summary>
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Only "Horizontal" reads keys in this stub; "Vertical" and every other name give 0,
        /// unlike Unity, whose default input setup maps Vertical to W/S and the up and down arrows.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName != "Horizontal" ? 0 :
            (held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow) ? 1 : 0);

        /// <summary>For the host: a held key is down in the next frame; a released one is up in the next frame.</summary>
        public static void Hold(KeyCode key) { if (held.Add(key)) nextDown.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) nextUp.Add(key); }

        internal static void BeginFrame()
        {
            (down, nextDown, up, nextUp) = (nextDown, down, nextUp, up);
            nextDown.Clear(); nextUp.Clear();
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        /// <summary>Set by the host: the sprite's size in world units.</summary>
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => new Bounds(transform.position, size);
    }

    /// <summary>An orthographic camera over a fixed screen of Width × Height pixels.</summary>
    public class Camera : Behaviour
    {
        public const float Width = 1920, Height = 1080;
        public float orthographicSize = 10;
        float unitsPerPixel => 2 * orthographicSize / Height;
        /// <summary>
        /// Any camera counts here and its tag is ignored, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();

        /// <summary>
        /// The result always has z = 0 and the camera's rotation is ignored, unlike Unity, where an
        /// orthographic camera's result takes its z from the camera's z plus the given z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            new Vector3(transform.position.x + (position.x - Width / 2) * unitsPerPixel, transform.position.y + (position.y - Height / 2) * unitsPerPixel);
        public Vector3 WorldToScreenPoint(Vector3 position) =>
            new Vector3(Width / 2 + (position.x - transform.position.x) / unitsPerPixel, Height / 2 + (position.y - transform.position.y) / unitsPerPixel);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Carried out at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, 0, 1); }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>A screen-space button: onClick as a scene's OnClick list; onEnter and onExit as a pointer event trigger's.</summary>
    public class Button : Behaviour
    {
        public System.Action onClick, onEnter, onExit;
        bool pointerOver;

        bool Contains(Vector3 screen)
        {
            var size = ((RectTransform)transform).sizeDelta;
            return System.MathF.Abs(screen.x - transform.position.x) <= size.x / 2 && System.MathF.Abs(screen.y - transform.position.y) <= size.y / 2;
        }

        internal static void Hover()
        {
            foreach (var b in Engine.All<Button>())
            {
                bool over = b.Contains(Input.mousePosition);
                if (over == b.pointerOver) continue;
                b.pointerOver = over;
                (over ? b.onEnter : b.onExit)?.Invoke();
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeProfile : ScriptableObject { }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

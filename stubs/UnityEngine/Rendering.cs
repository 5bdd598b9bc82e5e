// Stand-in for the Unity engine, which can't be had here: the camera, the screen, animators, sprites,
// sounds and gizmos. Nothing is drawn or heard: animator flags and sprites are kept for the host's
// text screen, and a sound or a gizmo is a line on the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        /// <summary>
        /// The camera on the GameObject tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// (0, 0) is the bottom left of the view and (1, 1) its top right; z is the distance in front.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - c.y) / (2f * orthographicSize) + 0.5f, position.z - c.z);
        }
    }

    /// <summary>
    /// The screen's size in pixels: the host's text screen is 1280×720 until a resolution is set.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Keeps its bools and triggers; with no animation controller a trigger stays set.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        /// <summary>
        /// The host's view: the bools that are true and the triggers that are set.
        /// </summary>
        public IEnumerable<string> flags
        {
            get { return bools.Where(b => b.Value).Select(b => b.Key).Concat(triggers); }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Playing writes a line naming the sound (its GameObject and that one's parent).
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;

        public void Play()
        {
            Transform p = transform.parent;
            Console.WriteLine(FormattableString.Invariant($"sound {(p is null ? "" : p.name + "/")}{name} (volume {volume:F2}, pitch {pitch:F2})"));
        }

        internal override void OnEnabled()
        {
            if (playOnAwake && gameObject.activeInHierarchy)
            {
                Play();
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Console.WriteLine("gizmo line " + (Vector2)from + " to " + (Vector2)to + " " + color);
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            Console.WriteLine(FormattableString.Invariant($"gizmo sphere {(Vector2)center} radius {radius:F2} {color}"));
        }
    }
}

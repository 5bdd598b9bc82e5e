// Stand-in for the Unity engine, which can't be had here: the scene, its frame loop and the calls that
// a host makes in the editor's and the player's place (filling serialized fields, marking prefabs,
// feeding input, drawing gizmos). Input and Application are the game's side of the same loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    /// <summary>
    /// The host's side of the stand-in: what the Unity editor and player do around the game's code.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Set by Application.Quit; the host's loop ends on it.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Empties the scene, the input and the clock, and sets the screen back to 1280×720.
        /// </summary>
        public static void Clear()
        {
            Screen.SetResolution(1280, 720, true);
            objects.Clear();
            destroyQueue.Clear();
            Input.axes.Clear();
            Input.buttonsDown.Clear();
            Physics2D.Clear();
            Time.time = 0f;
            quitRequested = false;
        }

        /// <summary>
        /// Keeps a GameObject and its children out of the scene, to be copied with Instantiate.
        /// </summary>
        public static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
        }

        /// <summary>
        /// Sets a serialized field by name, private and inherited ones included, as the editor does.
        /// </summary>
        public static void SetField(Object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, fieldFlags);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>
        /// The button counts as pressed down during the next frame only.
        /// </summary>
        public static void PressButton(string buttonName)
        {
            Input.buttonsDown.Add(buttonName);
        }

        /// <summary>
        /// One frame: Start for the behaviours not started yet, 2D physics with its messages, Update,
        /// then the objects destroyed during the frame go.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Running(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            Physics2D.Simulate(deltaTime);
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Running(b)))
            {
                Call(b, "Update");
            }
            Input.buttonsDown.Clear();
            foreach (Object o in destroyQueue.ToList())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
        }

        /// <summary>
        /// Calls OnDrawGizmos of every behaviour in the scene, each starting in white.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Gizmos.color = Color.white;
                Call(b, "OnDrawGizmos");
            }
        }

        private static bool Running(MonoBehaviour b)
        {
            return b && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Add(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !Root(g).prefab).ToList();
        }

        private static GameObject Root(GameObject go)
        {
            Transform t = go.transform;
            while (!(t.parent is null))
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        internal static void QueueDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            go.transform.SetParent(null);
            go.destroyed = true;
            go.components.ForEach(k => k.destroyed = true);
            objects.Remove(go);
        }

        /// <summary>
        /// Sends a message to every behaviour of a GameObject that has a method of that name.
        /// </summary>
        internal static void Send(GameObject go, string message, object argument)
        {
            if (!go)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, message, argument);
            }
        }

        /// <summary>
        /// Finds the method by name, private or not, as Unity does; an exception it throws is printed
        /// with its stack and the loop goes on.
        /// </summary>
        private static void Call(MonoBehaviour b, string name, object argument = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(fieldFlags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(fieldFlags))
                {
                    // The engine's own components keep all their state; scripts only what Unity serializes.
                    bool engine = t.Assembly == typeof(Engine).Assembly;
                    if (!f.IsNotSerialized && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>
        /// Unity's serializer leaves no serialized string or array null.
        /// </summary>
        internal static void FillSerialized(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()).Where(f => f.GetValue(c) == null))
            {
                if (f.FieldType == typeof(string))
                {
                    f.SetValue(c, string.Empty);
                }
                else if (f.FieldType.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
            }
        }

        internal static Transform TransformOf(Object o)
        {
            return o is GameObject go ? go.transform : ((Component)o).transform;
        }

        /// <summary>
        /// Copies the whole GameObject tree with its components and their serialized fields; a
        /// reference into the copied tree points at the copy. The copy joins the scene.
        /// </summary>
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject root = TransformOf(original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, map);
            copy.name = root.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                {
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
            }
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array a)
            {
                Array b = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    b.SetValue(Remap(a.GetValue(i), map), i);
                }
                return b;
            }
            return value;
        }
    }
}

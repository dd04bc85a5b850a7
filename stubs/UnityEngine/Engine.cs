// Stand-in for the Unity engine's player loop: lifecycle calls, serialization, Instantiate, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static bool loading;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Component Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            return c;
        }

        // Calls a method by name on a component, whatever its access; false when it has none.
        internal static bool Call(Component c, string name, object arg = null)
        {
            Type type = c.GetType();
            string key = type.FullName + "." + name;
            MethodInfo method;
            if(!methods.TryGetValue(key, out method))
            {
                for(; method == null && type != null; type = type.BaseType)
                {
                    foreach(MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if(m.Name == name && m.GetParameters().Length <= 1 && (method == null || m.GetParameters().Length == 1))
                        {
                            method = m;
                        }
                    }
                }
                methods[key] = method;
            }
            if(method == null || c.destroyed)
            {
                return false;
            }
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch(TargetInvocationException e)
            {
                Host.exceptions.Add(e.InnerException.ToString());
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (in " + c.GetType().Name + "." + name + ")");
            }
            return true;
        }

        // Awake once, after completing the serialized fields, then OnEnable.
        internal static void Activate(Component c)
        {
            if(loading || c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if(!c.awake)
            {
                c.awake = true;
                Complete(c, 0);
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if(b != null && b.isActiveAndEnabled)
            {
                Call(c, "OnEnable");
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            foreach(Component c in go.components.ToArray())
            {
                if(value)
                {
                    Activate(c);
                }
                else if(c.awake && c is Behaviour && ((Behaviour)c).isEnabled)
                {
                    Call(c, "OnDisable");
                    coroutines.RemoveAll(r => ReferenceEquals(r.Key, c));
                }
            }
            foreach(Transform child in go.transform.children.ToArray())
            {
                if(child.gameObject.activeSelf)
                {
                    SetActive(child.gameObject, value);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if(o.destroyed)
            {
                return;
            }
            if(go != null)
            {
                foreach(Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach(Component c in go.components.ToArray())
                {
                    DestroyNow(c);
                }
                if(go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                objects.Remove(go);
            }
            else if(o is Component)
            {
                Component c = (Component)o;
                // Only OnDisable is sent here and OnDestroy is never called, unlike Unity, which
                // calls OnDestroy on each awakened MonoBehaviour it destroys.
                if(c is Behaviour && ((Behaviour)c).isActiveAndEnabled && c.awake)
                {
                    Call(c, "OnDisable");
                }
                c.owner.components.Remove(c);
                components.Remove(c);
            }
            o.destroyed = true;
        }

        // Public or [SerializeField] instance fields of a type Unity serializes.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if(fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for(Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            // Generic types such as List<T> are never serializable here, unlike Unity, which
            // serializes List<T> fields like arrays. Such fields are therefore neither completed
            // on load nor copied by Instantiate, so a clone keeps whatever its own field
            // initializer made.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && Serializable(t.GetElementType())) || IsData(t);
        }

        // A [Serializable] class or struct of the game's or the engine's own.
        static bool IsData(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        // As Unity's loader does: null strings become "", null arrays empty, null data objects new.
        static void Complete(object obj, int depth)
        {
            foreach(FieldInfo f in SerializedFields(obj.GetType()))
            {
                f.SetValue(obj, Completed(f.GetValue(obj), f.FieldType, depth));
            }
        }

        static object Completed(object value, Type type, int depth)
        {
            if(type == typeof(string))
            {
                return value ?? "";
            }
            if(type.IsArray)
            {
                Array array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                for(int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Completed(array.GetValue(i), type.GetElementType(), depth), i);
                }
                return array;
            }
            if(IsData(type) && depth < 7)
            {
                value = value ?? Activator.CreateInstance(type, true);
                Complete(value, depth + 1);
            }
            return value;
        }

        // Copies serialized data by value, pointing references into the copied hierarchy at the copies.
        static object Copied(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if(value == null || o != null)
            {
                Object copy;
                return o != null && map.TryGetValue(o, out copy) ? copy : value;
            }
            Type type = value.GetType();
            if(type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), ((Array)value).Length);
                for(int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Copied(((Array)value).GetValue(i), map), i);
                }
                return array;
            }
            if(!IsData(type))
            {
                return value;
            }
            object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            foreach(FieldInfo f in SerializedFields(type))
            {
                f.SetValue(result, Copied(f.GetValue(value), map));
            }
            return result;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            go.transform.parentTransform = parent;
            if(parent != null)
            {
                parent.children.Add(go.transform);
            }
            map[source] = go;
            foreach(Component c in source.components)
            {
                Component copy = c is Transform ? go.transform : Attach(go, (Component)Activator.CreateInstance(c.GetType()));
                if(c is Behaviour)
                {
                    ((Behaviour)copy).isEnabled = ((Behaviour)c).isEnabled;
                }
                map[c] = copy;
            }
            foreach(Transform child in source.transform.children)
            {
                Clone(child.gameObject, go.transform, map);
            }
            return go;
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject go = Clone(source, null, map);
            foreach(KeyValuePair<Object, Object> pair in map)
            {
                if(pair.Key is Component)
                {
                    foreach(FieldInfo f in SerializedFields(pair.Key.GetType()))
                    {
                        f.SetValue(pair.Value, Copied(f.GetValue(pair.Key), map));
                    }
                }
            }
            go.name = source.name + "(Clone)";
            // The clone is always made active, unlike Unity, where instantiating an inactive
            // original gives an inactive copy.
            go.active = true;
            go.transform.position = position ?? source.transform.position;
            go.transform.rotation = rotation ?? source.transform.rotation;
            ActivateTree(go);
            return map[original];
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach(Component c in go.components.ToArray())
            {
                Activate(c);
            }
            foreach(Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        internal static void Load(int index)
        {
            foreach(GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            Application.loadedLevel = index;
            loading = true;
            Host.scenes[index].Value();
            loading = false;
            foreach(Component c in components)
            {
                Complete(c, 0);
            }
            foreach(GameObject go in objects.ToArray())
            {
                if(go.transform.parent == null)
                {
                    ActivateTree(go);
                }
            }
        }

        static bool Runs(Component c)
        {
            Behaviour b = c as Behaviour;
            return c.awake && (b == null ? !c.destroyed && c.gameObject.activeInHierarchy : b.isActiveAndEnabled);
        }

        internal static void Frame(float step)
        {
            Time.Advance(step);
            List<Component> list = new List<Component>(components);
            foreach(Component c in list)
            {
                if(c is MonoBehaviour && Runs(c) && !c.started)
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
            Each(list, "Update");
            foreach(KeyValuePair<MonoBehaviour, KeyValuePair<string, float>> i in invokes.ToArray())
            {
                if(i.Value.Value <= Time.time && invokes.Remove(i))
                {
                    Call(i.Key, i.Value.Key);
                }
            }
            foreach(KeyValuePair<MonoBehaviour, IEnumerator> r in coroutines.ToArray())
            {
                // The value each coroutine yields is never read, so a yielded WaitForSeconds or
                // nested coroutine resumes it on the very next frame, unlike Unity, which waits
                // for it.
                if(!Runs(r.Key) || !r.Value.MoveNext())
                {
                    coroutines.Remove(r);
                }
            }
            Each(list, "LateUpdate");
            foreach(Component c in list)
            {
                if(Runs(c) && c is IPlaying)
                {
                    ((IPlaying)c).Advance();
                }
            }
            GUI.screen = new List<string>();
            // OnGUI runs once a frame here, unlike Unity, which calls it once for each GUI event,
            // at least a layout pass and a repaint pass.
            Each(list, "OnGUI");
            foreach(Component c in components)
            {
                if(Runs(c) && c is GUIElement)
                {
                    ((GUIElement)c).Show(GUI.screen);
                }
            }
            Host.screen = GUI.screen;
            GUI.screen = null;
            GUI.pressed = null;
            foreach(KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if(d.Value <= Time.time && destroys.Remove(d) && d.Key != null)
                {
                    DestroyNow(d.Key);
                }
            }
            if(Application.levelToLoad >= 0)
            {
                int index = Application.levelToLoad;
                Application.levelToLoad = -1;
                Load(index);
            }
        }

        static void Each(List<Component> list, string name)
        {
            foreach(Component c in list)
            {
                if(c is MonoBehaviour && c.started && Runs(c))
                {
                    Call(c, name);
                }
            }
        }
    }

    // Components whose time runs each frame: Animation, AudioSource, ParticleSystem.
    internal interface IPlaying
    {
        void Advance();
    }

    /// <summary>
    /// The host's side of the stand-in (not Unity's): scenes, frames, input, GUI presses and what is on screen.
    /// </summary>
    public static class Host
    {
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        public static List<string> screen = new List<string>();
        public static List<string> exceptions = new List<string>();
        public static List<string> sounds = new List<string>();

        public static bool mouseButton, mouseButtonDown, escapeUp;
        public static float horizontal;
        public static Vector3 mousePosition;

        public static void Setup(int width, int height, string persistentDataPath, bool isEditor, bool isDebugBuild, int seed)
        {
            Screen.width = width;
            Screen.height = height;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.isEditor = isEditor;
            Debug.isDebugBuild = isDebugBuild;
            Random.seed = seed;
        }

        // Scenes are registered in index order.
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadScene(string name)
        {
            Engine.Load(scenes.FindIndex(s => s.Key == name));
        }

        // One frame; the one-frame inputs are cleared after it.
        public static void Step(float seconds = 1f / 60f)
        {
            Engine.Frame(seconds);
            mouseButtonDown = escapeUp = false;
            horizontal = 0f;
        }

        // The button that shows this text returns true on the next frame.
        public static void Press(string text)
        {
            GUI.pressed = text;
        }

        // The colliders of a and b start or stop touching: each hears of the other's.
        public static void Touch(GameObject a, GameObject b, bool enter)
        {
            foreach(GameObject[] pair in new[] { new[] { a, b }, new[] { b, a } })
            {
                foreach(Component c in pair[0].components.ToArray())
                {
                    Engine.Call(c, enter ? "OnTriggerEnter" : "OnTriggerExit", pair[1].GetComponent<Collider>());
                }
            }
        }

        public static IEnumerable<GameObject> objects { get { return Engine.objects.ToArray(); } }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name);
        }

        // Sets a field by name, as scene loading sets a private [SerializeField].
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}

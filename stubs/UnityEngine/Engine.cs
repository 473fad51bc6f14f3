// Stand-in of the Unity engine (not the engine itself): the scene, the life cycle of scripts
// (Awake, OnEnable, Start, FixedUpdate, Update, Invoke, coroutines, deferred Destroy with
// OnDestroy, level loads), SendMessage and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object obj, float due)> dooms = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int buildDepth;
        static double fixedTime;
        internal static int frameCount;
        internal static string pendingLevel;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float due;
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingWake.Clear();
            invokes.Clear();
            routines.Clear();
            dooms.Clear();
            buildDepth = 0;
            fixedTime = 0;
            frameCount = 0;
            pendingLevel = null;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            if (buildDepth > 0) pendingWake.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (!go.inScene || !go.activeInHierarchy) return;
            if (buildDepth > 0)
            {
                if (!pendingWake.Contains(go)) pendingWake.Add(go);
            }
            else Wake(c);
        }

        // Objects made inside build come to life together when it ends, as in a scene load.
        internal static void Build(Action build)
        {
            buildDepth++;
            try { build(); }
            finally
            {
                if (--buildDepth == 0)
                {
                    GameObject[] woken = pendingWake.ToArray();
                    pendingWake.Clear();
                    foreach (GameObject go in woken)
                        if (go.inScene && !go.destroyed && go.activeInHierarchy)
                            foreach (Component c in go.components.ToArray()) Wake(c);
                }
            }
        }

        static void Wake(Component c)
        {
            if (c.awakened || c.destroyed) return;
            c.awakened = true;
            c.Awaken();
            if (c is MonoBehaviour mb)
            {
                Call(mb, "Awake");
                if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
            }
        }

        static void Enable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awakened) Wake(c);
                else if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Enable(child.gameObject);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            // Deactivating an object calls nothing here, and activation only wakes scripts or
            // calls OnEnable. Unity calls OnDisable on each enabled script of an object that
            // becomes inactive.
            if (!go.inScene || was || !go.activeInHierarchy) return;
            if (buildDepth > 0) pendingWake.AddRange(Tree(go));
            else Enable(go);
        }

        internal static void MarkPrefab(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                go.inScene = false;
                objects.Remove(go);
            }
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return methods[(type, name)] = list.ToArray();
        }

        static MethodInfo Receiver(MonoBehaviour mb, string name, object value)
        {
            MethodInfo[] candidates = Methods(mb.GetType(), name);
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    return m;
            }
            return candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static bool Call(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = Receiver(mb, name, value);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            Host.Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, name, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add((mb, method, Time.time + delay));
        }

        internal static void StartCoroutine(MonoBehaviour mb, IEnumerator steps)
        {
            Routine r = new Routine { owner = mb, steps = steps };
            if (Step(r)) routines.Add(r);
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds waits that much scaled time.
        static bool Step(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            r.frame = frameCount + 1;
            // Any other yielded value, such as WaitForEndOfFrame or a nested coroutine, waits just
            // one frame here. Unity waits for that event, or for the nested coroutine to finish.
            r.due = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : float.MinValue;
            return true;
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awakened && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && Live(mb))
                    {
                        mb.started = true;
                        again = true;
                        Call(mb, "Start");
                    }
            }
        }

        static void RunAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, method);
        }

        internal static void Frame(float seconds)
        {
            frameCount++;
            Time.BeginFrame(seconds);
            Input.BeginFrame();
            AudioSource.Tick();
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-5)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunAll("FixedUpdate");
                // Bodies are moved without collision detection, so no frame here sends
                // OnCollisionEnter2D or OnTriggerEnter2D. Unity sends these when colliders meet.
                Rigidbody2D.Step(objects);
                Time.inFixedStep = false;
                RunStarts();
            }
            // LateUpdate is never called here. Unity calls it on each active script after every
            // Update.
            RunAll("Update");
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (inv.target.destroyed) invokes.Remove(inv);
                else if (inv.due <= Time.time)
                {
                    invokes.Remove(inv);
                    Call(inv.target, inv.method);
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frameCount >= r.frame && Time.time >= r.due && !Step(r)) routines.Remove(r);
            }
            ProcessDestroys();
            if (pendingLevel != null) LoadLevel(pendingLevel);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null) && !obj.destroyed) dooms.Add((obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var doom in dooms.ToArray())
                    if (doom.due <= Time.time)
                    {
                        dooms.Remove(doom);
                        DestroyNow(doom.obj);
                        again = true;
                    }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                GameObject[] tree = Tree(go).ToArray();
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awakened) Call(mb, "OnDestroy");
                go.transform.AttachTo(null);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity refuses it with
                // an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awakened) Call(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            else obj.destroyed = true;
        }

        // Every scene object goes, then the level's loader, if the host registered one, builds
        // the new scene.
        internal static void LoadLevel(string name)
        {
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null) DestroyNow(go);
            dooms.Clear();
            Application.loadedLevelName = name;
            Application.loadedLevel = Host.LevelIndex(name);
            if (Host.loaders.TryGetValue(name, out Action build)) Build(build);
        }

        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                {
                    if (type == typeof(GameObject)) found.Add(go);
                    else found.AddRange(go.components.Where(type.IsInstanceOfType));
                }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        // Copies the whole hierarchy: scripts get new instances with their public fields copied,
        // references inside the copy point at the copies, and the copy comes to life in the scene.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            Dictionary<object, object> seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Only public fields are copied here. Unity also copies private fields marked
            // SerializeField.
            foreach (var pair in pairs)
                if (pair.from is MonoBehaviour)
                    foreach (FieldInfo f in pair.from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.to, Copy(f.GetValue(pair.from), map, seen));
            foreach (GameObject go in Tree(root))
            {
                Register(go);
                behaviours.AddRange(go.components.OfType<MonoBehaviour>());
            }
            if (buildDepth == 0 && root.activeInHierarchy) Enable(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, active = source.active };
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : c.CloneBuiltin();
                copy.gameObject = go;
                copy.awakened = false;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map, pairs).transform.AttachTo(to);
            return go;
        }

        static object Copy(object value, Dictionary<Object, Object> map, Dictionary<object, object> seen)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Copy(array.GetValue(i), map, seen), i);
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) listCopy.Add(Copy(item, map, seen));
                return listCopy;
            }
            // Values of other class types, dictionaries among them, are shared by reference with
            // the original here. Unity does not serialize such fields, so the copy keeps its own
            // initial value.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(object).Assembly) return value;
            if (seen.TryGetValue(value, out object done)) return done;
            object copy = Activator.CreateInstance(type);
            seen[value] = copy;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(copy, Copy(f.GetValue(value), map, seen));
            return copy;
        }
    }
}

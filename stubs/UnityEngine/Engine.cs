// The engine stand-in's host-facing class (not Unity's API): the frame loop that does Unity's part
// (Awake, Start, fixed steps with 2D physics, Update, Invoke timers, coroutines, LateUpdate, Destroy,
// scene loads), the host facts and the input a device would give. Step() runs one frame of 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public const float FixedTime = 0.02f;

        // Host facts
        public static RuntimePlatform platform;
        public static DeviceType deviceType;
        public static int screenWidth, screenHeight;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "Assets");
        public static string[] joystickNames = new string[0];
        public static readonly List<Touch> touches = new List<Touch>();
        /// <summary>The user name that sign-in answers with.</summary>
        public static string signInUserName = string.Empty;
        public static bool quitRequested;
        /// <summary>Exceptions thrown by scripts, logged and kept as Unity keeps running.</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static int frameCount;

        internal static double time, fixedTime, levelLoadTime;
        internal static bool inFixedStep;
        internal static float timeScale = 1f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, string method, double at, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double at)> destroyQueue = new List<(Object, double)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static int suspendAwake;

        // Input
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), keysPendingDown = new HashSet<KeyCode>(), keysPendingUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsPendingDown = new HashSet<string>();

        static Engine() { ResetHostFacts(); }

        static void ResetHostFacts()
        {
            platform = RuntimePlatform.LinuxPlayer;
            deviceType = DeviceType.Desktop;
            screenWidth = 1920;
            screenHeight = 1080;
            joystickNames = new string[0];
            touches.Clear();
            signInUserName = string.Empty;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && keysHeld.Add(key)) keysPendingDown.Add(key);
            if (!pressed && keysHeld.Remove(key)) keysPendingUp.Add(key);
        }

        /// <summary>Unity's virtual buttons (Fire2, RightBumper, LeftBumper).</summary>
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && buttonsHeld.Add(name)) buttonsPendingDown.Add(name);
            if (!pressed) buttonsHeld.Remove(name);
        }

        internal static bool KeyHeld(KeyCode k) => keysHeld.Contains(k);
        internal static bool KeyDown(KeyCode k) => keysDown.Contains(k);
        internal static bool KeyUp(KeyCode k) => keysUp.Contains(k);
        internal static bool ButtonHeld(string b) => buttonsHeld.Contains(b);
        internal static bool ButtonDown(string b) => buttonsDown.Contains(b);

        /// <summary>Keeps a GameObject out of the scene, as an asset: no messages, no Find.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour mb) { behaviours.Remove(mb); pendingAwake.Remove(mb); }
                }
            }
            return go;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isPrefab).ToList();

        internal static void OnComponentAdded(Component c)
        {
            if (c.gameObject.isPrefab || !(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            pendingAwake.Add(mb);
        }

        /// <summary>
        /// Activation only flushes Awake and deactivation only drops coroutines; Unity also sends
        /// OnEnable and OnDisable to the object's enabled scripts, which this stub never does.
        /// </summary>
        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                if (suspendAwake == 0) FlushAwake();
            }
            else
            {
                coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Runs a callback at the start of the next frame, as a service's answer arrives.</summary>
        internal static void Later(Action action) => nextFrame.Add(action);

        /// <summary>
        /// Awake is never followed by OnEnable here, whereas Unity calls OnEnable right after Awake
        /// on an enabled script in an active object.
        /// </summary>
        static void FlushAwake()
        {
            foreach (MonoBehaviour mb in pendingAwake.ToList())
            {
                if (mb.destroyed || mb.gameObject.isPrefab) { pendingAwake.Remove(mb); continue; }
                if (mb.awoken || !mb.gameObject.activeInHierarchy) continue;
                pendingAwake.Remove(mb);
                mb.awoken = true;
                SendMessage(mb, "Awake");
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = behaviours.Where(mb => !mb.started && Runs(mb)).ToList();
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour mb in toStart)
                {
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    SendMessage(mb, "Start");
                }
                FlushAwake();
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && Runs(mb)) SendMessage(mb, message);
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a method by name, private ones and base classes included; -1 takes any parameter count.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methodCache.TryGetValue((type, name, parameterCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameterCount < 0 || m.GetParameters().Length == parameterCount));
            }
            methodCache[(type, name, parameterCount)] = found;
            return found;
        }

        internal static void SendMessage(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, -1);
            if (method == null) return;
            Call(mb, method, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.Error.WriteLine("Exception in " + target + "." + method.Name + ": " + e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a contact message to every script on the object, as Unity does for disabled ones too.</summary>
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            if (go.isPrefab || go.destroyed) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && mb.awoken) SendMessage(mb, message, argument);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            invokes.Add((mb, method, time + delay, repeat));

        /// <summary>
        /// Unlike Unity, which refuses to start a coroutine on a script whose object is inactive
        /// and logs an error, this runs the routine up to its first yield, and ResumeCoroutines
        /// drops it on the next pass.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingOn = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    errors.Add(e);
                    Console.Error.WriteLine("Exception in coroutine of " + co.owner + ": " + e);
                    more = false;
                    co.stack.Clear();
                    break;
                }
                if (!more) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = current ?? co;
                co.yieldedOnFrame = frameCount;
                if (current is WaitForSeconds wait) co.resumeAt = time + wait.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool ReadyInFramePhase(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForFixedUpdate) return false;
            if (w is WWW www) return www.isDone;
            if (w is WaitForSeconds) return time >= co.resumeAt;
            if (w is Coroutine other && other != co) return other.done;
            return frameCount > co.yieldedOnFrame;
        }

        static void ResumeCoroutines(bool fixedPhase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                bool ready = fixedPhase ? co.waitingOn is WaitForFixedUpdate : ReadyInFramePhase(co);
                if (ready) Advance(co);
            }
        }

        static void RunInvokes()
        {
            while (true)
            {
                int index = invokes.FindIndex(i => i.at <= time + 1e-9);
                if (index < 0) return;
                var entry = invokes[index];
                invokes.RemoveAt(index);
                if (entry.owner.destroyed) continue;
                if (entry.repeat >= 0) invokes.Add((entry.owner, entry.method, entry.at + Math.Max(entry.repeat, 1e-3f), entry.repeat));
                MethodInfo method = FindMethod(entry.owner.GetType(), entry.method, 0);
                if (method != null) Call(entry.owner, method, null);
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            if (ReferenceEquals(target, null)) return;
            destroyQueue.Add((target, time + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.Where(d => d.at <= time + 1e-9).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to destroyed scripts here, also when RunSceneLoad
        /// tears down a scene; Unity calls OnDestroy on scripts whose objects were active.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                objects.Remove(go);
                Physics2D.Forget(go);
            }
            else if (target is Component c)
            {
                if (c is Transform && !c.gameObject.destroyed) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    pendingAwake.Remove(mb);
                    invokes.RemoveAll(i => i.owner == mb);
                    coroutines.RemoveAll(co => co.owner == mb);
                }
            }
            else
            {
                target.destroyed = true;
            }
        }

        /// <summary>Clones a whole hierarchy with its components' fields; references into it point at the clone.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suspendAwake++;
            GameObject clone;
            try
            {
                clone = CloneObject(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                clone.transform.position = position ?? source.transform.position;
                clone.transform.rotation = rotation ?? source.transform.rotation;
                clone.transform.localScale = source.transform.localScale;
            }
            finally
            {
                suspendAwake--;
            }
            if (suspendAwake == 0) FlushAwake();
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null) clone.transform.SetParent(parent, false);
            clone.transform.localPos = source.transform.localPos;
            clone.transform.localRot = source.transform.localRot;
            clone.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                map[c] = copy;
                OnComponentAdded(copy);
            }
            foreach (Transform child in source.transform.children) CloneObject(child.gameObject, clone.transform, map);
            return clone;
        }

        static readonly Assembly standInAssembly = typeof(Engine).Assembly;

        /// <summary>
        /// Every public field of a script is copied, also fields of types Unity does not serialize,
        /// such as a Dictionary, which Unity's Instantiate would not carry over; here the clone
        /// shares the original's instance.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = t.Assembly == standInAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity copies what it serializes: a script's public fields; an engine component's state.
                    if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly && !standIn) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Values of other reference types, such as [Serializable] classes, are shared with the
        /// original here, whereas Unity's Instantiate gives the clone its own copy of serialized
        /// ones.
        /// </summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        static string pendingScene;

        internal static void LoadScene(string name) => pendingScene = name;

        static void RunSceneLoad()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.RemoveAll(d => d.target.destroyed);
            SceneManager.SetActive(name);
            levelLoadTime = time;
            SceneManager.RaiseLoaded();
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step()
        {
            frameCount++;
            keysDown.Clear(); keysDown.UnionWith(keysPendingDown); keysPendingDown.Clear();
            keysUp.Clear(); keysUp.UnionWith(keysPendingUp); keysPendingUp.Clear();
            buttonsDown.Clear(); buttonsDown.UnionWith(buttonsPendingDown); buttonsPendingDown.Clear();
            Rewired.ReInput.BeginFrame();
            foreach (Action action in nextFrame.ToList()) { nextFrame.Remove(action); action(); }

            time += FrameTime * timeScale;
            FlushAwake();
            RunStarts();

            while (fixedTime + FixedTime <= time + 1e-9)
            {
                fixedTime += FixedTime;
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(FixedTime);
                ResumeCoroutines(true);
                inFixedStep = false;
            }

            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            RunDestroys();
            RunSceneLoad();
        }

        /// <summary>Runs frames for that many seconds, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>For tests: clears objects, time, input, PlayerPrefs in memory and the other stand-ins' state.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); pendingAwake.Clear(); invokes.Clear(); coroutines.Clear();
            destroyQueue.Clear(); nextFrame.Clear(); errors.Clear();
            pendingScene = null;
            time = fixedTime = levelLoadTime = 0;
            frameCount = 0;
            timeScale = 1f;
            quitRequested = false;
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); keysPendingDown.Clear(); keysPendingUp.Clear();
            buttonsHeld.Clear(); buttonsDown.Clear(); buttonsPendingDown.Clear();
            ResetHostFacts();
            PlayerPrefs.Clear();
            SceneManager.Clear();
            Physics2D.Clear();
            AudioListener.volume = 1f;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Rewired.ReInput.Clear();
            UICamera.Clear();
            GooglePlayGames.PlayGamesPlatform.Clear();
            GoogleMobileAds.Api.MobileAds.Clear();
            Advertisements.Advertisement.Clear();
            TappxManagerUnity.Clear();
            Purchasing.UnityPurchasing.Clear();
        }
    }
}

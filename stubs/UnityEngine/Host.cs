// Stand-in for Unity's player loop and host side: the scene's objects, the Unity messages, frames at
// a fixed step, coroutines, Invoke, Destroy, Instantiate, blank placeholders for scene and prefab
// fields, input from the host (clicks, drags, keys) and scene loading. player/ and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// A fixed step: each Step advances time by exactly one sixtieth of a second, while Unity's
        /// frames last as long as they take.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Scene table: name -> builds the scene's root objects (the player and tests fill it).</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string ActiveScene { get; private set; } = "";
        public static int Frame { get; private set; }
        /// <summary>Set by Application.Quit; the player stops.</summary>
        public static bool QuitRequested;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly HashSet<MonoBehaviour> enabledSet = new HashSet<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static (string name, AsyncOperation op, int frame)? pendingScene;
        static int suspend;

        /// <summary>Drops every object, tween, timer and cached asset; sets the persistent data folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            // As Unity logs an exception thrown by OnDestroy/OnDisable and goes on, so does the teardown.
            foreach (var g in roots.ToList()) try { DestroyNow(g); } catch (Exception e) { Debug.LogError(e); }
            roots.Clear(); toDestroy.Clear(); routines.Clear(); invokes.Clear(); enabledSet.Clear();
            pendingScene = null; suspend = 0; Frame = 0; ActiveScene = "";
            Time.Reset();
            Input.Reset();
            Resources.Clear();
            DG.Tweening.DOTween.Clear();
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            // A restart: saved data is read again from the folder's files.
            PlayerPrefs.Reload();
            PreviewLabs.PlayerPrefs.Reload();
        }

        // ---------- scene objects ----------
        internal static void AddRoot(GameObject g) { if (!g.isAsset && !roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);
        public static IEnumerable<GameObject> Roots => roots.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<GameObject> AllObjects() => Roots.SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).ToList();

        /// <summary>Builds an object as a scene or prefab would hold it: its components with their serialized
        /// fields filled by blank placeholders, then woken (Awake, OnEnable) as one piece.</summary>
        public static GameObject CreateObject(string name, Transform parent, params Type[] components)
        {
            suspend++;
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) Fill(go.AddComponent(t), 4);
            suspend--;
            Refresh(go);
            return go;
        }

        internal static GameObject CreateAsset(string name, Type component)
        {
            suspend++;
            var go = new GameObject(name, true);
            if (component != null) Fill(go.AddComponent(component), 3);
            suspend--;
            return go;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), true))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1); // Unity serializes no multidimensional arrays

        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static bool Plain(Type t) => !typeof(Object).IsAssignableFrom(t) && t.IsClass && t != typeof(string) && !t.IsArray && !typeof(IList).IsAssignableFrom(t)
                                     && (t.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Fills null serialized fields as Unity does for a blank object: strings "", lists and arrays
        /// empty, serializable classes new; a GameObject or component field gets a blank child of that type.</summary>
        static void Fill(object target, int depth)
        {
            if (target == null) return;
            var owner = (target as Component)?.transform;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(target) != null) continue;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(ft) && !ft.IsInterface && !ft.IsAbstract) f.SetValue(target, Activator.CreateInstance(ft));
                else if (owner == null || depth <= 0) continue;
                else if (ft == typeof(GameObject)) f.SetValue(target, new GameObject(f.Name) { }.Also(g => g.transform.SetParent(owner, false)));
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(owner, false);
                    var c = typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.AddComponent(ft);
                    Fill(c, depth - 1);
                    f.SetValue(target, c);
                }
                else if (Plain(ft)) { var v = Activator.CreateInstance(ft); if (owner != null) FillPlain(v); f.SetValue(target, v); }
            }
        }
        static void FillPlain(object v)
        {
            foreach (var f in SerializedFields(v.GetType()))
            {
                if (f.GetValue(v) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(v, "");
                else if (f.FieldType.IsArray) f.SetValue(v, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && !f.FieldType.IsInterface) f.SetValue(v, Activator.CreateInstance(f.FieldType));
            }
        }
        static T Also<T>(this T v, Action<T> a) { a(v); return v; }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is GameObject || original is Component)
            {
                var src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                suspend++;
                var copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                if (parent != null)
                {
                    if (worldStays) { copy.transform.parentTr = null; copy.transform.SetParent(parent, true); }
                    else { parent.children.Add(copy.transform); copy.transform.parentTr = parent; }
                }
                else AddRoot(copy);
                suspend--;
                Refresh(copy);
                return original is GameObject ? copy : map[original];
            }
            var asset = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, asset, new Dictionary<Object, Object>());
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            map[src] = go;
            var st = (RectTransform)src.transform; var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot; dt.sizeDelta = st.sizeDelta;
            map[st] = dt;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                if (c is Behaviour b) ((Behaviour)n).enabledQuiet = b.enabled;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children.Where(c => !c.destroyed))
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTr = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(CopyValue(e, map));
                return n;
            }
            if (Plain(v.GetType()))
            {
                var n = Activator.CreateInstance(v.GetType());
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }

        // ---------- messages and the life cycle ----------
        internal static MethodInfo FindMessage(Type t, string name)
        {
            if (messages.TryGetValue((t, name), out var m)) return m;
            for (var b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return messages[(t, name)] = m;
        }

        static object Call(Component c, string name, object arg = null)
        {
            var m = FindMessage(c.GetType(), name);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns IEnumerator is run as a coroutine here; Unity does so
                // for Start but not for Awake or Update.
                if (r is IEnumerator e && c is MonoBehaviour mb) return StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                // An exception from a message goes up to whoever called Step, Click or Drag; Unity
                // logs it and goes on with the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        internal static void Send(GameObject go, string method, object value, bool broadcast)
        {
            var targets = broadcast ? go.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components) : go.components.ToList();
            foreach (var c in targets.OfType<MonoBehaviour>().ToList()) Call(c, method, value);
        }

        internal static void ComponentAdded(Component c) { if (suspend == 0 && !c.gameObject.isAsset) Refresh(c.gameObject); }
        internal static void EnabledChanged(Behaviour b) { if (suspend == 0 && b.go != null && !b.go.isAsset) Refresh(b.go); }
        internal static void ActiveChanged(GameObject go, bool was) { if (suspend == 0 && !go.isAsset && was != go.activeInHierarchy) Refresh(go); }

        /// <summary>Brings each behaviour under go in line with its state: Awake on first activation, then
        /// OnEnable / OnDisable as enabled and activeInHierarchy say.</summary>
        static void Refresh(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                var g = t.gameObject;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed || g.destroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    bool on = active && mb.enabled;
                    if (on && !enabledSet.Contains(mb)) { enabledSet.Add(mb); Call(mb, "OnEnable"); }
                    else if (!on && enabledSet.Contains(mb))
                    {
                        enabledSet.Remove(mb);
                        Call(mb, "OnDisable");
                        if (!active) foreach (var r in mb.coroutines) r.done = true;
                    }
                }
            }
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj != null) toDestroy.Add((obj, Time.time + delay));
        }

        public static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var t in g.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (var c in t.gameObject.components.ToList()) Gone(c);
                foreach (var t in g.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                if (g.transform.parentTr != null) g.transform.parentTr.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Gone(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (enabledSet.Remove(mb)) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                foreach (var r in mb.coroutines) r.done = true;
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        static GameObject GoOf(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        // ---------- find ----------
        internal static GameObject Find(string name)
        {
            if (name.StartsWith("/")) name = name.Substring(1);
            if (name.Contains('/'))
            {
                var first = name.Substring(0, name.IndexOf('/'));
                foreach (var r in Roots.Where(r => r.activeInHierarchy && r.name == first))
                {
                    var t = r.transform.Find(name.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                foreach (var g in AllObjects().Where(g => g.activeInHierarchy))
                {
                    var t = g.transform.Find(name);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>Finds an object by hierarchy path from a root, active or not ("Root/Child/...").</summary>
        public static GameObject FindPath(string path)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var r in Roots.Where(r => r.name == parts[0]))
            {
                var t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { owner = mb, root = routine };
            c.stack.Push(routine);
            mb.coroutines.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.waitFor)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case float at: return !endOfFrame && Time.time >= at - 1e-5f;
                case double realAt: return !endOfFrame && Time.realtimeSinceStartup >= realAt - 1e-5;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; break; }
                var top = c.stack.Peek();
                if (!top.MoveNext()) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y is WaitForSeconds ws ? Time.time + ws.seconds
                          : y is WaitForSecondsRealtime wr ? (object)(Time.realtimeSinceStartup + (double)wr.seconds)
                          : y;
                c.startFrame = Frame;
                return;
            }
            c.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
                if (!c.done && (c.startFrame < Frame || endOfFrame) && Ready(c, endOfFrame)) Advance(c);
            foreach (var c in routines.Where(r => r.done).ToList()) { routines.Remove(c); c.owner.coroutines.Remove(c); }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add((mb, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == mb && i.method == method);

        // ---------- frames ----------
        static IEnumerable<MonoBehaviour> Live() =>
            AllObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(mb => !mb.destroyed && enabledSet.Contains(mb)).ToList();

        /// <summary>Runs one frame: Start, Update, Invoke timers, coroutines, tweens, LateUpdate, end of
        /// frame, pending destroys and scene loads.</summary>
        public static void Step()
        {
            Frame++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var mb in Live().Where(m => !m.started)) { mb.started = true; if (enabledSet.Contains(mb)) Call(mb, "Start"); }
            // Physics steps once per frame and no FixedUpdate message is sent; Unity steps physics
            // at its fixed timestep and calls FixedUpdate on each step.
            Physics2D.Simulate();
            foreach (var mb in Live().Where(m => m.started)) if (enabledSet.Contains(mb)) Call(mb, "Update");
            foreach (var i in invokes.ToList())
            {
                if (Time.time < i.at - 1e-5f || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.repeat >= 0) invokes.Add((i.mb, i.method, i.at + Math.Max(i.repeat, FrameTime), i.repeat));
                if (!i.mb.destroyed) Call(i.mb, i.method);
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var mb in Live().Where(m => m.started)) if (enabledSet.Contains(mb)) Call(mb, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.at <= Time.time + 1e-5f).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
            // An async load completes at the end of the frame after it was asked for; Unity's
            // takes as many frames as loading needs.
            if (pendingScene is var (name, op, frame) && Frame >= frame) { pendingScene = null; LoadScene(name); op.Complete(); }
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            pendingScene = (name, op, Frame + 1);
            return op;
        }

        /// <summary>Drops the current scene's objects but the DontDestroyOnLoad ones and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in Roots.Where(g => !g.keepOnLoad)) DestroyNow(g);
            ActiveScene = name;
            // An unknown name throws KeyNotFoundException from the table here; Unity logs an error
            // and loads nothing.
            Scenes[name]();
        }

        // ---------- input from the host ----------
        static Vector2 ScreenPos(GameObject go) => go.transform.position;

        static GameObject HandlerOf<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parentTr)
                if (t.gameObject.activeInHierarchy && t.gameObject.components.Any(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)))
                    return t.gameObject;
            return null;
        }

        static GameObject Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            var h = target == null ? null : HandlerOf<T>(target);
            if (h == null) return null;
            foreach (var c in h.components.OfType<T>().ToList())
                if (!(c is Behaviour b) || b.isActiveAndEnabled) call(c, data);
            return h;
        }

        /// <summary>A tap on the object: pointer down, up and click on the first handler up the parent chain.</summary>
        public static void Click(GameObject go)
        {
            var pos = ScreenPos(go);
            var data = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, pointerPress = go, rawPointerPress = go, pointerEnter = go };
            Input.Press(pos);
            Hover<IPointerEnterHandler>(go, data, (h, d) => h.OnPointerEnter(d)); // a touch enters as it presses
            // The events go to go's handler chain without a raycast, so an object covered by
            // another still gets them; in Unity the input module sends them to what its raycast
            // hits.
            Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            Execute<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            Execute<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
            Input.Release(pos);
            Hover<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit(d));   // and exits as it lifts
        }

        /// <summary>Enter/exit go to every object from the one under the pointer up to the root.</summary>
        static void Hover<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call, bool upTheChain = true) where T : IEventSystemHandler
        {
            for (var t = go.transform; t != null && (upTheChain || t == go.transform); t = t.parentTr)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.OfType<T>().ToList())
                        if (!(c is Behaviour b) || b.isActiveAndEnabled) call(c, data);
        }

        /// <summary>Drags the object from where it stands to a screen point over some frames: pointer down,
        /// begin drag, drag steps (touch 0 and the mouse move along; with mouse, no touch), end drag, pointer up.</summary>
        public static void Drag(GameObject go, Vector2 to, int steps = 5, bool mouse = false)
        {
            Vector2 from = ScreenPos(go);
            var data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from, pointerPress = go, rawPointerPress = go, pointerDrag = go };
            Input.Press(from, mouse);
            GameObject over = null;
            MoveOver(ref over, HitAt(from), data); // a touch enters what it presses on
            Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            Step();
            // Begin drag is sent after one frame whatever the distance, and no
            // initialize-potential-drag event is sent; Unity sends OnInitializePotentialDrag on
            // press and begins the drag only once the pointer has moved past the drag threshold.
            Execute<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(from, to, (float)i / steps);
                data.delta = p - data.position;
                data.position = p;
                Input.Move(p);
                MoveOver(ref over, HitAt(p), data);
                Execute<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
                Step();
            }
            // As Unity's input module releases a touch: up to the pressed object, drop to the one under the
            // pointer, end drag to the dragged one, then the touch exits what it was over.
            Execute<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            Execute<IDropHandler>(HitAt(to), data, (h, d) => h.OnDrop(d));
            Execute<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
            MoveOver(ref over, null, data);
            Input.Release(to);
            Step();
        }

        /// <summary>The raycast: the last-drawn (hierarchy order) active raycast-target Graphic whose rect holds the screen point.</summary>
        public static GameObject HitAt(Vector2 point) =>
            AllObjects().LastOrDefault(g => g.activeInHierarchy && g.components.Any(c => c is UI.Graphic gr && !gr.destroyed && gr.isActiveAndEnabled && gr.raycastTarget)
                                            && ((RectTransform)g.transform).rect.Contains(g.transform.InverseTransformPoint(point)));

        /// <summary>Exit from the old hovered chain and enter to the new one, up to their common parent (Unity's HandlePointerExitAndEnter).</summary>
        static void MoveOver(ref GameObject over, GameObject next, PointerEventData data)
        {
            if (over == next) return;
            Transform common = null;
            for (var t = next?.transform; t != null && common == null; t = t.parentTr)
                for (var u = over?.transform; u != null; u = u.parentTr) if (u == t) { common = t; break; }
            for (var t = over?.transform; t != null && t != common; t = t.parentTr)
                Hover<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d), false);
            data.pointerEnter = next;
            for (var t = next?.transform; t != null && t != common; t = t.parentTr)
                Hover<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d), false);
            over = next;
        }

        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>The screen's stand-in: the hierarchy with each object's active state and texts.</summary>
        public static string Dump(bool inactiveToo = false)
        {
            var sb = new System.Text.StringBuilder();
            void Walk(Transform t, int depth)
            {
                var g = t.gameObject;
                if (!inactiveToo && !g.activeInHierarchy) return;
                sb.Append(new string(' ', depth * 2)).Append(g.name).Append(g.activeSelf ? "" : " [inactive]");
                foreach (var text in g.components.OfType<UI.Text>()) sb.Append(" \"").Append(text.text).Append('"');
                sb.AppendLine();
                foreach (var c in t.children.ToList()) Walk(c, depth + 1);
            }
            foreach (var r in Roots) Walk(r.transform, 0);
            return sb.ToString();
        }
    }

}

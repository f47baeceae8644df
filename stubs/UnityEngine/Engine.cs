/*
 * Stand-in for the Unity engine's player loop (not the real engine): it keeps the objects of the
 * running scene, calls the MonoBehaviour messages by reflection, runs coroutines and animator
 * clips on simulated time, applies Destroy and scene loads at the end of a frame, and records
 * what happened (sounds, ads, analytics, URLs, logs) for the start program to print.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Happened = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly List<Action> sceneBuilders = new List<Action>();
        static int pendingScene = -1;
        internal static bool loading;
        internal static bool touchNow;
        internal static float time, levelLoadTime, deltaTime = 1f / 30f;
        internal static int phase;
        public static int ActiveScene { get; private set; } = -1;

        public static void Record(string line) { Happened.Add(line); }

        /// <summary>Every object of the scene and of the kept objects, prefabs too, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        /// <summary>Registers a scene in build order; its builder creates the scene's objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            sceneBuilders.Add(build);
        }

        /// <summary>Forgets every object, scene, time and record, and reloads PlayerPrefs from its file.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            foreach (var mb in behaviours) mb.destroyed = true;
            objects.Clear(); behaviours.Clear(); animators.Clear(); coroutines.Clear(); destroyQueue.Clear();
            sceneNames.Clear(); sceneBuilders.Clear(); Happened.Clear();
            pendingScene = -1; ActiveScene = -1; time = levelLoadTime = 0; touchNow = false;
            PlayerPrefs.Reload();
        }

        internal static int SceneIndex(string name) { return sceneNames.IndexOf(name); }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= sceneBuilders.Count) { Debug.LogError("Scene " + index + " couldn't be loaded"); return; }
            pendingScene = index;
        }

        /// <summary>Loads a scene at once (the start program's first scene).</summary>
        public static void LoadNow(int index)
        {
            RequestScene(index);
            ApplySceneLoad();
        }

        /// <summary>The next frame's Update sees a touch of the screen.</summary>
        public static void Touch() { touchNow = true; }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Each frame advances time by exactly deltaTime, and only Start and Update are sent.
        /// Unlike Unity's player loop, messages such as LateUpdate, FixedUpdate, OnEnable or
        /// OnDisable are never called.
        /// </summary>
        public static void Frame()
        {
            time += deltaTime;
            phase++;
            Input.down = touchNow;
            touchNow = false;
            foreach (var mb in behaviours.ToList())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours.ToList())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var c in coroutines.ToList()) c.Tick(false);
            foreach (var a in animators.ToList()) if (a && a.isActiveAndEnabled) a.Tick();
            phase++;
            foreach (var c in coroutines.ToList()) c.Tick(true);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            ApplySceneLoad();
        }

        static void ApplySceneLoad()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep && !o.asset).ToList()) DestroyNow(go);
            ActiveScene = index;
            levelLoadTime = time;
            loading = true;
            try { sceneBuilders[index](); }
            finally { loading = false; }
            foreach (var go in objects.ToList()) if (go.activeInHierarchy) go.AwakeAll();
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(x => x.owner == mb);
                behaviours.Remove(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            if (c is Animator a) animators.Remove(a);
        }

        /// <summary>Sends OnApplicationFocus or OnApplicationPause to every active behaviour.</summary>
        public static void Broadcast(string message, bool value)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.isActiveAndEnabled) Call(mb, message, value);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name + args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methods[(type, name + args)] = m;
            return m;
        }

        /// <summary>Calls a message by name; an exception is logged, as the engine does, and play goes on.</summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            return true;
        }

        internal static void LogException(Exception ex)
        {
            Record("exception: " + ex.GetType().Name + ": " + ex.Message + " at " + ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// WaitForSecondsRealtime waits on the simulated engine clock, exactly as WaitForSeconds does
    /// (see Step), unlike Unity, where it counts unscaled real time.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// In this stub CustomYieldInstruction has only keepWaiting, which Coroutine polls each frame,
    /// unlike Unity's class, which also implements IEnumerator.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitOn;
        float resumeAt;
        int yieldPhase;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if (!owner || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            if (Engine.phase <= yieldPhase || (waitOn is WaitForEndOfFrame) != endOfFrame) return;
            if (waitOn is float && Engine.time < resumeAt - 1e-4f) return;
            if (waitOn is Coroutine c && !c.done) return;
            if (waitOn is CustomYieldInstruction y && y.keepWaiting) return;
            Step();
        }

        internal void Stop() { done = true; Engine.coroutines.Remove(this); }

        internal void Step()
        {
            while (!done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception ex) { Engine.LogException(ex); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = stack.Peek().Current;
                yieldPhase = Engine.phase;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { waitOn = 0f; resumeAt = Engine.time + w.seconds; }
                else if (y is WaitForSecondsRealtime r) { waitOn = 0f; resumeAt = Engine.time + r.seconds; }
                else waitOn = y;
                return;
            }
        }
    }
}

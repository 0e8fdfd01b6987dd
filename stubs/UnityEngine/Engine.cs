// Stand-in for the Unity player loop: scene object lists, lifecycle messages by reflection, coroutines, Invoke timers, destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();        // scene objects, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // their behaviours, creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static List<GameObject> pending;   // objects built while a scene loads: lifecycle deferred
        internal static int templateDepth, frame, loadedLevel, requestedScene = -1;
        internal static double time, realTime;
        internal static float timeScale = 1;
        internal const float FrameTime = 1f / 60f;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A message method (private ones and those of base classes too), or null.
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        // The components of the active scene objects, in creation order (a destroyed object has left the list).
        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components) yield return c;
        }

        static readonly string[] frameMessages = { "Start", "FixedUpdate", "Update", "LateUpdate" };

        // Frame messages through a per-behaviour table (the by-name lookup is too slow for every frame).
        static void SendFrame(MonoBehaviour mb, int index)
        {
            if (mb.frameMethods == null) mb.frameMethods = Array.ConvertAll(frameMessages, n => Find(mb.GetType(), n));
            if (mb.frameMethods[index] != null) Invoke(mb, mb.frameMethods[index], null);
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m != null) Invoke(mb, m, arg);
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            object r;
            try { r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return; }
            if (r is IEnumerator e2) mb.StartCoroutine(e2);
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.ToString());
        }

        // Lifecycle: Awake/OnEnable/OnDisable as the object's activeInHierarchy and enabled change.
        internal static void Sync(GameObject go)
        {
            if (go.template || pending != null || go.destroyed) return;
            SyncSelf(go);
            foreach (var ch in go.transform.children.ToArray()) Sync(ch.gameObject);
        }

        internal static void SyncSelf(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) SyncBehaviour(mb);
        }

        internal static void SyncBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go.template || pending != null) return;
            if (!mb.go.activeInHierarchy)
            {
                if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed || !mb.go.activeInHierarchy) return;
            }
            if (mb.on != mb.live) { mb.live = mb.on; Send(mb, mb.on ? "OnEnable" : "OnDisable"); }
        }

        internal static void MarkTemplate(GameObject go)
        {
            go.template = true;
            objects.Remove(go);
            pending?.Remove(go);
            foreach (var c in go.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            foreach (var ch in go.transform.children) MarkTemplate(ch.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is Transform tr) o = tr.gameObject;
            if (o is GameObject go)
            {
                if (go.dying) return;
                Kill(go);
                var p = go.transform.parentT;
                if (p != null) { p.children.Remove(go.transform); go.transform.parentT = null; }
            }
            else if (o is Component c) { Kill(c); c.go.components.Remove(c); }
            else o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            go.dying = true;
            foreach (var c in go.components.ToArray()) Kill(c);
            foreach (var ch in go.transform.children.ToArray()) if (!ch.gameObject.dying) Kill(ch.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void LoadScene(int index)
        {
            foreach (var go in objects.ToArray()) if (go.transform.parentT == null && !go.kept) DestroyNow(go);
            destroyQueue.Clear();
            loadedLevel = index;
            pending = new List<GameObject>();
            try { Host.SceneBuilder?.Invoke(index); }
            finally
            {
                var built = pending;
                pending = null;
                foreach (var go in built) if (!go.destroyed) SyncSelf(go);
            }
        }

        internal static void Step()
        {
            frame++;
            if (requestedScene >= 0) { int s = requestedScene; requestedScene = -1; LoadScene(s); }
            // Game time moves a fixed 1/60 s per frame, scaled by timeScale, however long the
            // frame really took; Unity measures each frame's real length.
            time += FrameTime * timeScale;
            // Unscaled time also moves 1/60 s per step, so it follows the number of frames
            // stepped, not the wall clock.
            realTime += FrameTime;
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; SendFrame(mb, 0); }
            // FixedUpdate runs once per frame here, while Unity runs it as many times as whole
            // fixed time steps have passed, which can be zero or several.
            Phase(1);
            Phase(2);
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
                else if (c.Ready) c.Resume();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
                if (time + 1e-6 >= i.at && invokes.Remove(i) && !i.owner.destroyed) Send(i.owner, i.method);
            Phase(3);
            while (destroyQueue.Count > 0)
            {
                var q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
        }

        static void Phase(int message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) SendFrame(mb, message);
        }
    }
}

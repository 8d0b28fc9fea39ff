// Stand-in for the Unity engine: Behaviour and MonoBehaviour, whose messages are called by name as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy || gameObject.IsAsset) return;
                if (value) Wake(); else Sleep(false);
            }
        }

        internal void ResetLifecycle() { awoken = started = live = false; }

        internal void Wake()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                SendMessageNow("Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledValue && !live)
            {
                live = true;
                SendMessageNow("OnEnable");
            }
        }

        /// <summary>OnDisable; coroutines stop only when the object goes inactive, as in Unity.</summary>
        internal void Sleep(bool stopCoroutines = true)
        {
            if (stopCoroutines) Host.StopCoroutines(this);
            if (!live) return;
            live = false;
            SendMessageNow("OnDisable");
        }

        internal virtual void SendMessageNow(string method, params object[] args) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal override void SendMessageNow(string method, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), method, args.Length);
            if (m == null) return;
            object result;
            try { result = m.Invoke(this, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            // Any message whose method returns an IEnumerator starts as a coroutine here, Awake
            // included, whereas Unity's Awake cannot act as a coroutine.
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Host.coroutines)
                if (co.owner == this && co.Root == routine) co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Host.clock + time, repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Host.clock + time, repeat = repeatRate });
        }

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double waitUntil;
        internal Coroutine waitFor;
        internal int lastFrame;
        internal readonly IEnumerator Root;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal void Advance()
        {
            lastFrame = Host.frame;
            waitFor = null;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) { waitUntil = Host.clock + w.seconds - 1e-6; return; }
                if (y is Coroutine c) { waitFor = c; return; }
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                return;
            }
            done = true;
        }
    }
}

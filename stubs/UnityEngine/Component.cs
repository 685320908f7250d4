// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour m && Engine.Deferring == 0)
                {
                    Engine.SyncOne(m);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        // Runs at once up to the first yield, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            routines.Add(coroutine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray())
            {
                c.Stop();
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        double resumeAt;
        int frame = -1;
        bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Tick()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            if (Time.frameCount > frame && Engine.Clock >= resumeAt - 1e-6)
            {
                Run();
            }
        }

        // The game yields only null (the next frame) and WaitForSeconds.
        internal void Run()
        {
            if (done)
            {
                return;
            }
            resumeAt = 0;
            frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return;
            }
            // Any other yielded value resumes on the next frame here. Unity instead waits for a
            // yielded Coroutine or nested IEnumerator to finish.
            if (!more)
            {
                Stop();
            }
            else if (routine.Current is WaitForSeconds wait)
            {
                resumeAt = Engine.Clock + wait.seconds;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
            Engine.Coroutines.Remove(this);
        }
    }
}

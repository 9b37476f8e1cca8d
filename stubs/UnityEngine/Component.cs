// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;
        internal bool started;
        internal bool startQueued;
        internal bool enabledCalled;

        internal override bool IsAlive
        {
            get { return !destroyed && !ReferenceEquals(gameObjectField, null) && !gameObjectField.destroyed; }
        }

        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField == null ? null : gameObjectField.transform; } }

        public override string name
        {
            get { return gameObjectField == null ? null : gameObjectField.name; }
            set { gameObjectField.name = value; }
        }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }

        public Rigidbody rigidbody { get { return gameObjectField.rigidbody; } }
        public Renderer renderer { get { return gameObjectField.renderer; } }
        public Animation animation { get { return gameObjectField.animation; } }
        public AudioSource audio { get { return gameObjectField.audio; } }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (gameObjectField == null || !awoken || !gameObjectField.activeInHierarchy) return;
                if (value) Host.Enable(this);
                else Host.Disable(this);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string methodName;
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool endOfFrame;
        internal bool finished;
        internal Action repeat;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartRoutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Host.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartRoutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, methodName = methodName, owner = this };
            coroutines.Add(co);
            Host.Resume(co);
            return co;
        }

        /// <summary>Stops every coroutine this behaviour started under that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.methodName == methodName && co.repeat == null) co.finished = true;
            coroutines.RemoveAll(c => c.finished);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var co = new Coroutine { methodName = methodName, owner = this, resumeTime = Time.time + time };
            co.repeat = () =>
            {
                // If the named method does not exist, Host.Call returns false and nothing is
                // logged here. Unity instead logs an error that the method couldn't be called.
                Host.Call(this, methodName, null);
                co.resumeTime += repeatRate;
            };
            coroutines.Add(co);
            Host.TrackTimer(co);
        }

        public static void print(object message) { Debug.Log(message); }
    }
}

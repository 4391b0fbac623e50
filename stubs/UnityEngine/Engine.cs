// Stand-in for the Unity engine (UnityEngine), which these machines lack: the classes and members
// this project calls, plus PlayerLoop.Step, the frame step that the host (the engine's player loop)
// would run.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Adds the component and runs its Awake, then its Start.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            component.gameObject = this;
            component.SendMessage("Awake");
            component.SendMessage("Start");
            return component;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Calls the named method after time seconds, then every repeatRate seconds.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.Schedule(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.Cancel(this, methodName);
        }

        /// <summary>
        /// Runs the method of that name, public or not, when the behaviour has one.
        /// </summary>
        internal void SendMessage(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds of game time since the start; moved on by PlayerLoop.Step.
        /// </summary>
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The host's part of the engine: each Step is a frame.
    /// </summary>
    public static class PlayerLoop
    {
        private class Invoke
        {
            public MonoBehaviour Target;
            public string MethodName;
            public float DueTime;
            public float RepeatRate;
        }

        private static readonly List<Invoke> Invokes = new List<Invoke>();

        internal static void Schedule(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            Invokes.Add(new Invoke { Target = target, MethodName = methodName, DueTime = Time.time + time, RepeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour target, string methodName)
        {
            Invokes.RemoveAll(invoke => invoke.Target == target && invoke.MethodName == methodName);
        }

        /// <summary>
        /// Moves Time.time on by seconds and runs every invoke that falls due meanwhile, earliest
        /// first, with Time.time at its due time. An exception in one is logged and the rest go on.
        /// </summary>
        public static void Step(float seconds)
        {
            var endTime = Time.time + seconds;
            while (true)
            {
                Invoke next = null;
                foreach (var invoke in Invokes)
                {
                    if (invoke.DueTime <= endTime && (next == null || invoke.DueTime < next.DueTime))
                    {
                        next = invoke;
                    }
                }
                if (next == null) break;
                Time.time = Math.Max(Time.time, next.DueTime);
                next.DueTime += next.RepeatRate;
                try
                {
                    next.Target.SendMessage(next.MethodName);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            Time.time = endTime;
        }
    }

    public static class Debug
    {
        // The engine's log goes to standard error, so a program's own output stays apart.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>
        /// An integer from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return Generator.Next(min, max);
        }
    }

    /// <summary>
    /// Values kept for the game, here in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }
    }
}

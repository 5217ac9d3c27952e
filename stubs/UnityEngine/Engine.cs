// Stand-in for the Unity engine (not the engine): its loop, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop in frames of a fixed step: Start where due, Update of every active script,
    /// the agents' moves, due coroutines and invokes, then the frame's destroys.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static int frame;
        internal static double now => frame * (double)Step;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs the frames of that much game time, one at least.
        /// </summary>
        public static void Run(float seconds)
        {
            int end = frame + Math.Max(1, (int)Math.Round(seconds / Step));
            while (frame < end)
                Frame();
        }

        /// <summary>
        /// Clears the scene, prefabs too, the clock and the random numbers.
        /// </summary>
        public static void Reset()
        {
            objects.ForEach(Kill);
            objects.Clear();
            destroying.Clear();
            frame = 0;
            Random.generator = new System.Random(0);
        }

        /// <summary>
        /// A prefab asset: kept out of the scene, never awakened, updated or found, but Instantiate copies it.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        static void Frame()
        {
            frame++;

            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().ToList())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().ToList())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, "Update");
            }

            foreach (NavMeshAgent agent in Active<NavMeshAgent>().ToList())
                agent.Move(Step);

            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().ToList())
            {
                foreach (Scheduled due in behaviour.scheduled.ToList())
                {
                    if (due.frame >= frame || due.at > now + 1e-6 || !behaviour.scheduled.Remove(due))
                        continue;

                    if (due.routine != null)
                        Resume(behaviour, due.routine);
                    else
                        Send(behaviour, due.method);
                }
            }

            foreach (GameObject gameObject in destroying.ToList())
                Remove(gameObject);
            destroying.Clear();
        }

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        /// <summary>
        /// Awake, once, for each script of the hierarchy that is active in it.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
                return;

            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }

            foreach (Transform child in gameObject.transform.children.ToList())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Calls a method of the script by name, public or not, declared on its class or a base.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string methodName)
        {
            var key = (behaviour.GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }

            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Resume(MonoBehaviour behaviour, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds waitFor ? waitFor.seconds : 0;
                behaviour.scheduled.Add(new Scheduled { routine = routine, at = now + wait, frame = frame });
            }
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
                Remove(child.gameObject);

            gameObject.transform.parent?.children.Remove(gameObject.transform);
            Kill(gameObject);
            objects.Remove(gameObject);
        }

        static void Kill(GameObject gameObject)
        {
            gameObject.destroyed = gameObject.transform.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
        }
    }
}

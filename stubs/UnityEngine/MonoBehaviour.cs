// Stand-in for the Unity engine (not the engine): scripts, their coroutines and invokes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A script. Engine calls its Awake, Start and Update, found by name as the engine does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal List<Scheduled> scheduled = new List<Scheduled>();

        /// <summary>
        /// Runs the routine up to its first yield, then on at the frame it waits for.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void StopAllCoroutines() => scheduled.RemoveAll(s => s.routine != null);

        public void Invoke(string methodName, float time) =>
            scheduled.Add(new Scheduled { method = methodName, at = Engine.now + time, frame = Engine.frame });

        public static void print(object message) => Debug.Log(message);

        internal override void Fresh()
        {
            awoken = started = false;
            scheduled = new List<Scheduled>();
        }
    }

    /// <summary>
    /// A coroutine waiting to go on, or a method waiting to be invoked, from a frame and a time on.
    /// </summary>
    internal class Scheduled
    {
        public IEnumerator routine;
        public string method;
        public double at;
        public int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

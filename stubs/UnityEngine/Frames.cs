// Stand-in for the Unity engine's player loop, shared by the example and the tests: Start once before
// the first Update, then each frame Update and OnGUI, called by reflection as the engine calls them.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Frames
    {
        private readonly MonoBehaviour[] behaviours;
        private bool started;

        public Frames(params MonoBehaviour[] behaviours) { this.behaviours = behaviours; }

        /// <summary>A mouse click at (x, y), seen by the next frame's GUI.</summary>
        public void Click(float x, float y) { GUI.click = (x, y); }

        public void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            if (!started)
            {
                started = true;
                foreach (MonoBehaviour b in behaviours) Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours) Call(b, "Update");
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in behaviours) Call(b, "OnGUI");
            GUI.click = null;
        }

        internal static void Call(object target, string message)
        {
            MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

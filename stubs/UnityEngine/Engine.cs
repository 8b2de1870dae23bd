/*
 * Stand-in for the Unity engine's player loop, the part that a game never writes. The host (the
 * example or the tests) calls Frame once a frame; it sets Time.deltaTime and calls Update() on
 * every component that GameObject.AddComponent made and that declares one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static List<KeyValuePair<Component, MethodInfo>> updates = new List<KeyValuePair<Component, MethodInfo>>();

        internal static void Add(Component component)
        {
            // Update is found by name, private too, as the engine finds it.
            MethodInfo update = component.GetType().GetMethod("Update",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (update != null)
            {
                lock (updates)
                    updates.Add(new KeyValuePair<Component, MethodInfo>(component, update));
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;

            KeyValuePair<Component, MethodInfo>[] current;
            lock (updates)
                current = updates.ToArray();

            // An exception in one Update is logged and the other components still run.
            foreach (var pair in current)
            {
                try
                {
                    pair.Value.Invoke(pair.Key, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds of the last frame, as Engine.Frame set them.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }
}

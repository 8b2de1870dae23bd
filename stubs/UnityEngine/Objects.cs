/*
 * Stand-in for the Unity engine, which this machine lacks: the object and component classes that
 * the SDK derives from, and GameObject, which keeps its components for the frame loop.
 */
using System;

namespace UnityEngine
{
    public class Object
    {
    }

    public class Component : Object
    {
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
        }

        /// <summary>
        /// Creates the component and hands it to the frame loop, as the engine does.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Engine.Add(component);
            return component;
        }
    }
}

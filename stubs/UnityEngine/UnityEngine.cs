// A stand-in for the Unity engine, not the engine: only what src/ and the example call. It draws
// nothing; Engine.Frame plays one frame, and what a player would see is written to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { None, Return, Space, UpArrow, DownArrow, RightArrow, LeftArrow }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Input
    {
        internal static KeyCode[] keys = new KeyCode[0];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Stand-in only: makes the object an asset under its name, out of the scene.
        /// </summary>
        public static void Add(GameObject asset)
        {
            Engine.objects.Remove(asset);
            assets[asset.name] = asset;
        }

        public static Object Load(string path) => assets.GetValueOrDefault(path);

        internal static void Clear() => assets.Clear();
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                clone.components.Add(component.CopyTo(clone));
            }
            Console.WriteLine(clone.name + " appears");
            return clone;
        }

        // As in Unity, what is destroyed in this frame is still found.
        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(obj => obj.activeSelf).SelectMany(obj => obj.components).OfType<T>().ToArray();

        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (value != activeSelf) { Console.WriteLine(name + (value ? " shown" : " hidden")); }
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal virtual void Tick() { }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class Animator : Component
    {
        public AnimationEvent[] events = new AnimationEvent[0];
        float time;
        string lastTrigger;

        // Each event whose time this frame passes calls its method, with its int, on the object's components.
        internal override void Tick()
        {
            float before = time;
            time += Time.deltaTime;
            foreach (AnimationEvent animationEvent in events.Where(e => e.time > before && e.time <= time))
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    component.GetType().GetMethod(animationEvent.functionName)?.Invoke(component, new object[] { animationEvent.intParameter });
                }
            }
        }

        public void SetTrigger(string name)
        {
            if (name != lastTrigger) { Console.WriteLine($"{gameObject.name} x={transform.position.x:0.00}: {name}"); }
            lastTrigger = name;
        }
    }

    public class MonoBehaviour : Component
    {
        // Update may be private, as in Unity.
        internal override void Tick() =>
            GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    /// <summary>
    /// Stand-in only: the engine's loop, played one frame a call by its host.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

        public static void NewScene()
        {
            objects.Clear();
            routines.Clear();
            Resources.Clear();
        }

        /// <summary>
        /// Runs the routine up to its next yield and, unless it has ended, keeps it waiting.
        /// </summary>
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext()) { routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0; }
            else { routines.Remove(routine); }
        }

        /// <summary>
        /// Plays one frame with the keys pressed in it: Update on every live, active object, then
        /// each coroutine whose wait has run out.
        /// </summary>
        public static void Frame(float deltaTime, params KeyCode[] keys)
        {
            Time.deltaTime = deltaTime;
            Input.keys = keys;
            IEnumerator[] waiting = routines.Keys.ToArray();
            foreach (GameObject obj in objects.ToArray())
            {
                foreach (Component component in obj.components.ToArray())
                {
                    if (obj.activeSelf && !obj.destroyed) { component.Tick(); }
                }
            }
            foreach (IEnumerator routine in waiting)
            {
                if ((routines[routine] -= deltaTime) <= 0) { Resume(routine); }
            }
            objects.RemoveAll(obj => obj.destroyed);
        }
    }
}

// Stand-in for Unity, not the engine: only the members Hangman.cs and the example call, plus
// the little an engine does around them (objects in a scene, frames, coroutines, keys, Start).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Position and rotation are ignored in this stub, and the copy is active whatever the
        /// original's state. Unity places the copy there and keeps the original's active state.
        /// Fields are copied as they stand, so references are not remapped to the copy as Unity
        /// does.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            foreach (Component component in original.components.FindAll(c => c is not Transform))
            {
                copy.Add((Component)component.MemberwiseClone());
            }
            original.transform.children.ForEach(child => Instantiate(child.gameObject, position, rotation, copy.transform));
            copy.transform.SetParent(parent);
            return copy;
        }

        /// <summary>
        /// Only a GameObject is accepted in this stub, and a component passed in fails the cast,
        /// unlike Unity, which removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.roots.Add(transform);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.toStart.Add(behaviour);
            }
            return component;
        }

        // Searches the active objects by name
        public static GameObject Find(string name) => Engine.Find(Engine.roots, name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string name) => children.Find(c => c.name == name);

        public void SetParent(Transform newParent)
        {
            Detach();
            parent = newParent;
            (parent == null ? Engine.roots : parent.children).Add(this);
        }

        internal void Detach() => (parent == null ? Engine.roots : parent.children).Remove(this);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
    }

    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public static readonly Vector3 zero;
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity;
    }

    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static bool anyKeyDown => keysDown.Length > 0;

        public static bool GetKeyDown(KeyCode key) => Array.IndexOf(keysDown, key) >= 0;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.1 seconds in this stub, unlike Unity, which gives the last frame's real
        /// length, so a one-second WaitForSeconds ends after ten frames here.
        /// </summary>
        public static float deltaTime => 0.1f;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitCalled { get; internal set; }

        /// <summary>
        /// Only raises the flag the host loop reads in this stub, unlike Unity, where Quit closes
        /// the player.
        /// </summary>
        public static void Quit() => quitCalled = true;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds(float seconds)
    {
        internal readonly float seconds = seconds;
    }

    public class WaitUntil(Func<bool> predicate)
    {
        internal readonly Func<bool> predicate = predicate;
    }

    // Not Unity's: the stand-in's own scene and frame loop, for the host's part
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        private static readonly List<(IEnumerator routine, int frame)> waiting = new List<(IEnumerator, int)>();
        private static int frame;

        // Empties the scene, as loading a new one does
        public static void Clear()
        {
            roots.Clear();
            toStart.Clear();
            waiting.Clear();
            Application.quitCalled = false;
        }

        // Runs one frame with the given keys held down
        public static void RunFrame(params KeyCode[] keys)
        {
            frame++;
            Input.keysDown = keys;
            foreach (MonoBehaviour behaviour in toStart)
            {
                behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            toStart.Clear();

            //Waits yielded in this frame are checked from the next one on
            Resume((wait, since) => since < frame && wait switch
            {
                WaitUntil until => until.predicate(),
                WaitForSeconds delay => (frame - since) * Time.deltaTime >= delay.seconds,
                _ => wait is not WaitForEndOfFrame
            });
            Resume((wait, since) => wait is WaitForEndOfFrame);

            destroyed.ForEach(gameObject => gameObject.transform.Detach());
            destroyed.Clear();
        }

        private static void Resume(Func<object, int, bool> ready)
        {
            foreach (var (routine, since) in waiting.ToArray())
            {
                if (ready(routine.Current, since))
                {
                    waiting.Remove((routine, since));
                    Step(routine);
                }
            }
        }

        // Runs a coroutine up to its next yield
        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add((routine, frame));
            }
        }

        internal static GameObject Find(List<Transform> transforms, string name)
        {
            foreach (Transform transform in transforms)
            {
                GameObject gameObject = transform.gameObject;
                GameObject found = !gameObject.activeSelf ? null : gameObject.name == name ? gameObject : Find(transform.children, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

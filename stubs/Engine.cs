// Stand-in for the Unity engine's player loop, messages, coroutines and scenes: written from what src/ calls,
// not from the engine's code. The host program drives it: it registers a builder for each scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyHandle = 0;
        internal const float FrameTime = 1f / 60f;

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<GameObject> objects = new List<GameObject>();
        private static Dictionary<int, string> loaded = new Dictionary<int, string>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<(Object target, float due)> destroys = new List<(Object, float)>();
        private static List<(string name, LoadSceneMode mode, AsyncOperation operation)> loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int nextHandle = 1;
        private static int activeHandle = -1;
        private static int buildingHandle = -1;
        private static float fixedTimeLeft;

        public static int FrameCount { get; private set; }

        // True while a scene builder runs: its objects are awoken together once it is done.
        internal static bool Loading
        {
            get { return buildingHandle >= 0; }
        }

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        // A GameObject that belongs to no scene: only ever cloned.
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        // Drops every object, scene, coroutine and pending load, and starts the clock again.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects = new List<GameObject>();
            loaded = new Dictionary<int, string> { { DontDestroyHandle, "DontDestroyOnLoad" } };
            coroutines = new List<Coroutine>();
            destroys = new List<(Object, float)>();
            loads = new List<(string, LoadSceneMode, AsyncOperation)>();
            activeHandle = -1;
            buildingHandle = -1;
            fixedTimeLeft = 0f;
            FrameCount = 0;
            Time.Reset();
            Random.InitState(0);
            Input.Reset();
            Physics2D.Reset();
            Application.QuitRequested = false;
        }

        static Engine()
        {
            Reset();
        }

        internal static void Register(GameObject go)
        {
            go.sceneHandle = buildingHandle >= 0 ? buildingHandle : activeHandle;
            objects.Add(go);
        }

        // Live objects of the loaded scenes, prefabs left out, active or not.
        internal static IEnumerable<GameObject> WorldObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.IsPrefab && loaded.ContainsKey(go.Root.sceneHandle))
                {
                    yield return go;
                }
            }
        }

        public static IEnumerable<T> Live<T>()
        {
            foreach (GameObject go in WorldObjects())
            {
                foreach (T component in go.GetComponents<T>())
                {
                    yield return component;
                }
            }
        }

        internal static Scene ActiveScene
        {
            get { return new Scene(loaded.TryGetValue(activeHandle, out string name) ? name : ""); }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Application.QuitRequested; i++)
            {
                Step();
            }
        }

        // One frame: starts, fixed steps with physics, updates, coroutines, late updates, then destroys and scene loads.
        public static void Step()
        {
            FrameCount++;
            Input.BeginFrame();
            Time.BeginFrame();
            RunStarts();
            fixedTimeLeft += Time.deltaTime;
            while (Time.timeScale > 0f && fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            EndFrame();
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().ToArray())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    yield return behaviour;
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.awoken && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.started)
                {
                    Call(behaviour, message, null);
                }
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = method;
            }
            return method;
        }

        private static void Call(MonoBehaviour behaviour, string message, object argument)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object[] arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
                object result = method.Invoke(behaviour, arguments);
                if (result is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        // Sends a message to every behaviour of an object that declares it, as the physics does for contacts.
        public static void Send(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    Call(behaviour, message, argument);
                }
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed)
            {
                return;
            }
            behaviour.awoken = true;
            // Only Awake is sent here. Unity sends OnEnable to an enabled behaviour straight after
            // its Awake, but this stub sends no OnEnable at this point.
            Call(behaviour, "Awake", null);
        }

        // Awakes the behaviours of an object and its active children that have not been awoken yet.
        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || Loading)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                Awake(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine)
        {
            StopCoroutines(c => c.owner == owner && (c == coroutine || (routine != null && c.routine == routine)));
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (which(coroutine))
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.steppedFrame == FrameCount)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutines(c => c == coroutine);
                    continue;
                }
                if (coroutine.Ready())
                {
                    Advance(coroutine);
                }
            }
        }

        // Runs a coroutine up to its next yield and records what it waits for.
        private static void Advance(Coroutine coroutine)
        {
            coroutine.steppedFrame = FrameCount;
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    StopCoroutines(c => c == coroutine);
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        StopCoroutines(c => c == coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.Wait(current);
                return;
            }
        }

        // Destroying

        internal static void DestroyLater(Object target, float delay)
        {
            if (target == null)
            {
                return;
            }
            destroys.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go.components.ToArray())
                {
                    DestroyComponent(component);
                }
                go.destroyed = true;
                go.transform.SetParent(null, false);
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(c => c.owner == behaviour);
                if (behaviour.awoken && !behaviour.destroyed)
                {
                    // OnDestroy is sent here without an OnDisable before it. Unity first sends
                    // OnDisable to a behaviour that is enabled on an active object, then
                    // OnDestroy.
                    Call(behaviour, "OnDestroy", null);
                }
            }
            if (!(component is Transform))
            {
                component.destroyed = true;
            }
        }

        private static void EndFrame()
        {
            foreach (var entry in destroys.ToArray())
            {
                if (entry.due <= Time.time)
                {
                    destroys.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            foreach (var load in loads.ToArray())
            {
                loads.Remove(load);
                LoadNow(load.name, load.mode, load.operation);
            }
        }

        // Scenes

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            loads.Add((name, mode, operation));
            return operation;
        }

        private static void LoadNow(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && !go.IsPrefab && go.transform.parent == null && go.sceneHandle != DontDestroyHandle)
                    {
                        DestroyNow(go);
                    }
                }
                foreach (int handle in loaded.Keys.ToArray())
                {
                    if (handle != DontDestroyHandle)
                    {
                        loaded.Remove(handle);
                    }
                }
                objects.RemoveAll(go => !go.IsPrefab && !loaded.ContainsKey(go.Root.sceneHandle));
            }
            int sceneHandle = nextHandle++;
            loaded[sceneHandle] = name;
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = sceneHandle;
            }
            int first = objects.Count;
            buildingHandle = sceneHandle;
            try
            {
                builders[name]();
            }
            finally
            {
                buildingHandle = -1;
            }
            foreach (GameObject go in objects.Skip(first).ToArray())
            {
                if (go.transform.parent == null)
                {
                    AwakeTree(go);
                }
            }
            operation.isDone = true;
        }

        internal static void Unload(string name)
        {
            foreach (var scene in loaded.Where(s => s.Value == name && s.Key != DontDestroyHandle).ToArray())
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && go.sceneHandle == scene.Key)
                    {
                        DestroyNow(go);
                    }
                }
                loaded.Remove(scene.Key);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int steppedFrame;
        private object waitingFor;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            if (instruction is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeTime;
                case WaitUntil until:
                    return until.predicate();
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is kept. Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event, and none of them exist here.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.QueueLoad(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Engine.QueueLoad(sceneName, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // In this stub the scene is unloaded at once and the returned operation is already
            // done. Unity unloads over later frames, and its operation only finishes then.
            Engine.Unload(sceneName);
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetActiveScene()
        {
            return Engine.ActiveScene;
        }
    }
}

// Stand-in for the Unity engine: not Unity. The player loop, coroutines and the engine's static services;
// PlayerLoop is what the host (the example, the tests) drives in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float STEP = 1f / 60f;

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static bool quitRequested;

        // One frame: Start once, Update, the coroutines that are due, the animators, then a requested scene load.
        public static void Frame()
        {
            Time.frameCount++;
            // A fixed 1/60 s per frame, unlike Unity, where deltaTime is the measured frame time.
            Time.deltaTime = STEP;
            Time.time += STEP;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            {
                Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (c.IsDue())
                {
                    Guard(c.Step);
                }
            }
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
            {
                Guard(a.Tick);
            }
            Input.axes.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
            {
                Frame();
            }
        }

        // A click on an object: its interactable buttons are pressed and its behaviours get OnMouseDown.
        public static void Click(GameObject target)
        {
            if (!target || !target.activeInHierarchy)
            {
                return;
            }
            foreach (UI.Button button in target.components.OfType<UI.Button>().Where(b => b.interactable))
            {
                Guard(button.onClick.Invoke);
            }
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, "OnMouseDown");
            }
        }

        // Takes an object and its children out of the scene, as a prefab asset that Instantiate copies.
        public static void ToAsset(GameObject prefab)
        {
            foreach (GameObject g in prefab.Hierarchy())
            {
                GameObject.scene.Remove(g);
            }
        }

        // Calls a message method (private or not) of the behaviour, as Unity does by name.
        internal static void Call(MonoBehaviour b, string message)
        {
            if (!b || (b.gameObject != null && !b.gameObject.activeInHierarchy))
            {
                return;
            }
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    Guard(() => method.Invoke(b, null));
                    return;
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Console.Error.WriteLine(inner);
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        float resumeTime;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsDue()
        {
            return resumeTime >= 0 ? Time.time >= resumeTime - 0.0001f : Time.frameCount > yieldFrame;
        }

        internal void Step()
        {
            PlayerLoop.coroutines.Remove(this);
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                // Any yield other than WaitForSeconds, including a nested IEnumerator or
                // Coroutine, resumes on the next frame, whereas Unity waits for a nested routine
                // to finish.
                resumeTime = wait != null ? Time.time + wait.seconds : -1;
                yieldFrame = Time.frameCount;
                PlayerLoop.coroutines.Add(this);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and settable here, unlike Unity, where these are read-only and report the window's
        /// size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        // Host: holds the axis at the value for the next frame.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Talrario");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's persistentDataPath is read-only; this stub lets the host set it.
            set { dataPath = value; }
        }

        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}

// A plain stand-in for the Unity engine, which is not on these machines and is not rebuilt: only the members
// that the scripts in src/ and the start call, and a frame loop (Engine) that runs them as the engine would.
// There is no screen: what a scene shows is printed, one line a change, with the game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Removal here is immediate and takes the whole object, and a component passed in
            // fails the cast, whereas Unity destroys only the component given and delays
            // destruction until after the current Update loop.
            Engine.Objects.Remove((GameObject)obj);
            Engine.Log(obj.name + " destroyed");
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Log(name + (value ? " on" : " off"));
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToList())
            {
                Engine.Call(behaviour, methodName);
            }
        }

        internal IEnumerable<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { Owner = this, Body = routine });
    }

    public class AudioSource : Component
    {
        public void Play() => Engine.Log(gameObject.name + " plays its sound");
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    // Kept in a file beside the program, as the engine keeps them between runs.
    public static class PlayerPrefs
    {
        static readonly string Saved = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static string[] Lines() => File.Exists(Saved) ? File.ReadAllLines(Saved) : new string[0];

        public static int GetInt(string key)
        {
            string line = Lines().FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? 0 : int.Parse(line.Substring(key.Length + 1));
        }

        public static void SetInt(string key, int value)
        {
            File.WriteAllLines(Saved, Lines().Where(l => !l.StartsWith(key + "=")).Append(key + "=" + value));
        }
    }

    // The frame loop: Start once before an active behaviour's first Update, Update every frame, then the
    // coroutines; a scene asked for is loaded at the end of the frame. Time is the scene's scaled time.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public double At;
            public int Frame;
        }

        public static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Routine> Routines = new List<Routine>();
        static double time;
        static int frame;
        static bool loading;

        public static void Log(string text)
        {
            if (!loading) Console.WriteLine($"{time,6:0.00} s  {text}");
        }

        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            // A behaviour without the method is skipped silently, so SendMessage here never
            // reports a missing receiver, unlike Unity, whose default SendMessage options log an
            // error when no component has the method.
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        internal static void Resume(Routine routine)
        {
            Routines.Remove(routine);
            if (!routine.Body.MoveNext()) return;
            routine.At = time + ((routine.Body.Current as WaitForSeconds)?.seconds ?? 0);
            routine.Frame = frame;
            Routines.Add(routine);
        }

        public static void Play(float seconds, int framesPerSecond = 60)
        {
            for (int i = 0; i < (int)Math.Round(seconds * framesPerSecond); i++)
            {
                Frame(1f / framesPerSecond);
            }
        }

        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            List<MonoBehaviour> behaviours = Objects.Where(o => o.activeSelf).SelectMany(o => o.Behaviours).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            behaviours.ForEach(b => Call(b, "Update"));
            foreach (Routine routine in Routines.Where(r => r.Frame < frame && r.At <= time).ToList())
            {
                if (Objects.Contains(routine.Owner.gameObject)) Resume(routine);
                else Routines.Remove(routine);
            }
            time += Time.deltaTime;
            frame++;
            LoadPending();
        }

        public static void LoadPending()
        {
            if (SceneManagement.SceneManager.pending < 0) return;
            Objects.Clear();
            Routines.Clear();
            time = 0;
            SceneManagement.Scene scene = SceneManagement.SceneManager.Open();
            Log("scene " + scene.name + " loaded");
            loading = true;
            SceneManagement.SceneManager.sceneLoaded(scene);
            loading = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.AI
{
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The build order (the project's build settings) and what fills a scene in, both set by the start.
        public static string[] Scenes;
        public static Action<Scene> sceneLoaded;
        internal static int pending = -1;
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// A negative index leaves nothing pending and is ignored, and one past the build list
        /// fails only when the scene opens, whereas Unity reports an error for a build index
        /// outside the build settings at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static Scene Open()
        {
            active = new Scene { name = Scenes[pending], buildIndex = pending };
            pending = -1;
            return active;
        }
    }
}

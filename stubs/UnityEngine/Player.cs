// Part of the plain stand-in for the Unity engine: the frame loop, time, pointer input, files,
// preferences and the console. A start calls Player.Frame in place of the engine's own loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Queue<Tuple<bool, Vector3, GameObject>> presses = new Queue<Tuple<bool, Vector3, GameObject>>();
        static GameObject pressed;

        /// <summary>
        /// Set by Application.Quit; the start ends its loop on it.
        /// </summary>
        public static bool quit;
        public static int frameCount;

        /// <summary>
        /// Queues a press (down) or a release (up) at a screen point on the object under it.
        /// </summary>
        public static void Pointer(bool down, Vector3 screen, GameObject target)
        {
            presses.Enqueue(Tuple.Create(down, screen, target));
        }

        /// <summary>
        /// One frame: time, Start, one queued pointer event, Update, then coroutines.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour m in Live())
            {
                if (!m.started && m.live)
                {
                    m.started = true;
                    m.Send("Start");
                }
            }
            Input.down = Input.up = false;
            if (presses.Count > 0)
            {
                var p = presses.Dequeue();
                Input.mousePosition = p.Item2;
                Input.down = p.Item1;
                Input.up = !p.Item1;
                if (p.Item1) Press(p.Item3);
                else Release(p.Item3);
            }
            foreach (MonoBehaviour m in Live())
                if (m.live && m.started) m.Send("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.owner.live) routines.Remove(c);
                else if (frameCount > c.frame && Time.time >= c.resume - 1e-4f && !c.Step()) routines.Remove(c);
            }
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour m && m.live) list.Add(m);
            return list;
        }

        static void Press(GameObject target)
        {
            pressed = target;
            var data = new PointerEventData { position = Input.mousePosition };
            Handle<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            Handle<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        }

        /// <summary>
        /// Up goes to the pressed object; a release on that same object clicks the first Button
        /// above it when the button is active and interactable.
        /// </summary>
        static void Release(GameObject target)
        {
            GameObject down = pressed;
            pressed = null;
            if (down == null) return;
            var data = new PointerEventData { position = Input.mousePosition };
            Handle<IPointerUpHandler>(down, h => h.OnPointerUp(data));
            if (target == down)
            {
                for (GameObject go = target; go != null; go = go.transform.parent == null ? null : go.transform.parent.gameObject)
                {
                    UI.Button button = go.GetComponent<UI.Button>();
                    if (button == null) continue;
                    if (go.activeInHierarchy && button.enabled && button.interactable) button.onClick.Invoke();
                    break;
                }
            }
            Handle<IPointerExitHandler>(down, h => h.OnPointerExit(data));
        }

        static void Handle<T>(GameObject target, Action<T> call)
        {
            for (GameObject go = target; go != null; go = go.transform.parent == null ? null : go.transform.parent.gameObject)
            {
                bool handled = false;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T h)
                    {
                        call(h);
                        handled = true;
                    }
                }
                if (handled) return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Input
    {
        internal static bool down, up;
        public static Vector3 mousePosition;

        /// <summary>
        /// Only button 0 is ever reported and any other number gives false, whereas Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Application
    {
        public static string dataPath = AppContext.BaseDirectory;
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");

        /// <summary>
        /// Only prints the URL to the console; Unity opens it in the browser or the matching app.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }

        /// <summary>
        /// Only sets Player.quit; Unity closes the application.
        /// </summary>
        public static void Quit()
        {
            Player.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Writes to standard output with an error: prefix, where Unity logs it as an error in its
        /// console.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public static class Resources
    {
        /// <summary>
        /// The file Resources/path under Application.dataPath, with any extension; as in Unity, the
        /// path takes forward slashes only.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Always builds a TextAsset from the first matching file, so any other T gives null
            // through the as cast, whereas Unity returns an asset of the type asked for.
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*");
            if (found.Length == 0) return null;
            return new TextAsset { name = path, bytes = File.ReadAllBytes(found[0]) } as T;
        }

        /// <summary>
        /// Does nothing in this stub; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset)
        {
        }
    }

    /// <summary>
    /// Kept in prefs.txt under persistentDataPath, one "key=value" a line, written on each set.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loaded;

        static string File_ { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, string> Values()
        {
            if (values == null || loaded != File_)
            {
                loaded = File_;
                values = new Dictionary<string, string>();
                if (File.Exists(loaded))
                    foreach (string line in File.ReadAllLines(loaded))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var kv in Values()) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(File_, lines);
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static int GetInt(string key, int def = 0) { return HasKey(key) ? int.Parse(values[key]) : def; }
        public static float GetFloat(string key, float def = 0) { return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : def; }
        public static string GetString(string key, string def = "") { return HasKey(key) ? values[key] : def; }
        public static void SetInt(string key, int v) { Set(key, v.ToString()); }
        public static void SetFloat(string key, float v) { Set(key, v.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string v) { Set(key, v); }
    }
}

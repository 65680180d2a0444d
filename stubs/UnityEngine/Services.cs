// Stand-in for the Unity engine's audio, its own PlayerPrefs store, Resources, SceneManager,
// AndroidJavaObject and UI Text. Nothing is heard here: audio prints what it would play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public float volume { get; set; } = 1;

        public bool loop { get; set; }

        public void Play()
        {
            Console.WriteLine("audio: " + name + " plays " + clip + " at volume " + volume);
        }

        public void Stop()
        {
            Console.WriteLine("audio: " + name + " stops " + clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine("audio: " + name + " plays once " + oneShot + " at volume " + volume);
        }
    }

    /// <summary>The engine's own store: one "key=value" line a key in a plain text file in the
    /// working folder, read on first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        private static string filePath = "UnityPlayerPrefs.txt";
        private static Dictionary<string, string> values;

        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(filePath))
                {
                    foreach (string line in File.ReadAllLines(filePath))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(filePath, lines);
        }
    }

    public static class Resources
    {
        /// <summary>The prefab that the start registered under path, outside the live scene.</summary>
        public static Object Load(string path)
        {
            return Engine.LoadPrefab(path);
        }
    }

    /// <summary>Stands in for a Java object: Call and Call&lt;T&gt; call the wrapped .NET
    /// object's method of that name.</summary>
    public class AndroidJavaObject
    {
        private readonly object target;

        public AndroidJavaObject(object target)
        {
            this.target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName);
            if (method == null) throw new MissingMethodException(target.GetType().Name, methodName);
            return method.Invoke(target, args);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application, Camera,
// Animation, ParticleSystem, audio, Resources, PlayerPrefs (a JSON file in a host-set folder) and
// JsonUtility (through Newtonsoft.Json). Host-set values are public statics; nothing renders or sounds.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
    public static class Time {
        internal const float fFrame = 1f / 60f;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime = fFrame;
    }

    public enum KeyCode { Escape }

    public static class Input {
        public static Vector3 mousePosition;
        static bool bHeld, bDown, bUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) { return button == 0 && bDown; }
        public static bool GetMouseButton(int button) { return button == 0 && bHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && bUp; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Host: the mouse (touch) for the next frame, in screen pixels from the bottom left.</summary>
        public static void SetMouse(bool held, Vector3 position) {
            if (held && !bHeld) bDown = true;
            if (!held && bHeld) bUp = true;
            bHeld = held;
            mousePosition = position;
        }

        /// <summary>Host: a key pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame() { bDown = false; bUp = false; keysDown.Clear(); }
    }

    public static class Screen {
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        /// <summary>Raised by Quit(); the host obeys it.</summary>
        public static bool bQuit;
        public static void Quit() { bQuit = true; }
    }

    public class Camera : Behaviour {
        public static Camera main {
            get {
                GameObject g = Engine.Find(o => o.tag == "MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }
    }

    public class Animation : Behaviour {
        /// <summary>Clip names played, for the host to read and clear.</summary>
        public readonly List<string> played = new List<string>();
        /// <summary>Host: clips that end with the object at a local position; playing one jumps there.</summary>
        public readonly Dictionary<string, Vector3> endPositions = new Dictionary<string, Vector3>();

        public void Play(string clip) {
            played.Add(clip);
            Vector3 end;
            if (endPositions.TryGetValue(clip, out end)) transform.localPosition = end;
        }
        public void Rewind(string clip) { }
    }

    public class ParticleSystem : Component {
        public void Play() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip, float volume) { }
    }

    public static class AudioListener {
        public static bool pause;
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) {
            Object o;
            return assets.TryGetValue(path, out o) ? o : null;
        }

        /// <summary>Host: registers an asset; a GameObject leaves the scene and becomes a prefab.</summary>
        public static void Register(string path, Object asset) {
            if (asset is GameObject g) Engine.roots.Remove(g);
            assets[path] = asset;
        }
    }

    public static class PlayerPrefs {
        /// <summary>Host: the folder that holds prefs.json.</summary>
        public static string sFolder = "data";
        internal static Dictionary<string, string> values;

        static string sFile { get { return Path.Combine(sFolder, "prefs.json"); } }

        static Dictionary<string, string> Values() {
            if (values == null) {
                values = File.Exists(sFile)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(sFile))
                    : new Dictionary<string, string>();
            }
            return values;
        }

        public static string GetString(string key, string defaultValue) {
            string s;
            return Values().TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetString(string key, string value) {
            Values()[key] = value;
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(sFile, JsonConvert.SerializeObject(values));
        }
    }

    public static class JsonUtility {
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
        public static T FromJson<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }
    }
}

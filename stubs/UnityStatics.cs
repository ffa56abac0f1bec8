// Stand-in for the Unity engine's static services: Input, Time, Screen, Application, Debug, Mathf,
// Resources, PlayerPrefs (kept in a file in Application.persistentDataPath) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 acceleration { get { return Engine.Acceleration; } }
        public static int touchCount { get { return Engine.Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])Engine.Touches.Clone(); } }

        public static Touch GetTouch(int index)
        {
            return Engine.Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return Engine.MouseButtons[button];
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis name that was never set reads 0 in this stub, unlike Unity, which throws
            // ArgumentException for an axis that is not set up.
            Engine.Axes.TryGetValue(axisName, out value);
            return value;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.KeysUp.Contains(key);
        }
    }

    public static class Time
    {
        /// <summary>
        /// This stub fixes every frame at 1/60 s, unlike Unity, where this is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// This stub changes the size at once and ignores fullscreen, unlike Unity, which applies a
        /// resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; private set; } = Path.GetFullPath(".");

        internal static void Reset(string dataDir)
        {
            persistentDataPath = dataDir;
            targetFrameRate = -1;
            PlayerPrefs.Forget();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(message == null ? "Null" : message.ToString());
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>
        /// With no values this throws InvalidOperationException, unlike Unity, which returns 0; Max
        /// behaves the same way.
        /// </summary>
        public static float Min(params float[] values)
        {
            return values.Min();
        }

        public static float Max(params float[] values)
        {
            return values.Max();
        }

        public static float DeltaAngle(float current, float target)
        {
            float delta = (target - current) % 360;
            if (delta < 0)
            {
                delta += 360;
            }
            return delta > 180 ? delta - 360 : delta;
        }

        // A critically damped spring that reaches target in about smoothTime seconds.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float deltaTime = Time.deltaTime;
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = target + (change + temp) * decay;
            if (target - current > 0 == result > target)
            {
                result = target;
                currentVelocity = (result - target) / deltaTime;
            }
            return result;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            Engine.Assets.TryGetValue(path, out asset);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Forget()
        {
            values = null;
        }

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                {
                    foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2))
                    {
                        values[pair[0]] = int.Parse(pair[1]);
                    }
                }
            }
            return values;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            // Every SetInt rewrites the whole file in this stub, whereas Unity writes prefs to
            // disk on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }
    }
}

// A stand-in for the Unity engine, not the engine: its vectors, rotations and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 up = new Vector3(0, 1, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        static Quaternion Turn(float degrees, float ax, float ay, float az)
        {
            float h = degrees * MathF.PI / 360, s = MathF.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
        }

        // Degrees about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);

        // Up is taken as Vector3.up, the only one that the scripts pass.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => Euler(
            -MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) * 180 / MathF.PI,
            MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1;
            float wa = 1 - t, wb = t * sign, angle = MathF.Acos(Math.Min(dot * sign, 1));
            if (angle > 1e-3f)
            {
                wa = MathF.Sin((1 - t) * angle) / MathF.Sin(angle);
                wb = MathF.Sin(t * angle) / MathF.Sin(angle) * sign;
            }
            var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n > 0 ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : a;
        }
    }

    // Kept in a small text file, one key=value a line, so that they outlast a restart of the program.
    public static class PlayerPrefs
    {
        public static string file = "PlayerPrefs.txt";
        static string loaded;
        static Dictionary<string, string> all;

        // Read once per file; the scripts ask for a key every frame after game over.
        static Dictionary<string, string> Load()
        {
            if (loaded != file)
            {
                all = File.Exists(file)
                    ? File.ReadLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                loaded = file;
            }
            return all;
        }

        static string Get(string key) => Load().GetValueOrDefault(key);

        /// <summary>
        /// Values are stored as untyped text, so a key saved by SetInt also reads back through
        /// GetFloat or GetString; Unity keeps each key's type and gives the default to a getter of
        /// another type. Each Set also writes the file at once, where Unity writes on Save or on
        /// quit.
        /// </summary>
        static void Set(string key, IConvertible value)
        {
            Load()[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
        }

        public static float GetFloat(string key, float defaultValue) =>
            Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static int GetInt(string key, int defaultValue) => Get(key) is string v ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        internal override string Shows() => $" text \"{text}\"";
    }

    public class Image : Component
    {
        public Sprite sprite;
        internal override string Shows() => sprite != null ? $" sprite {sprite.name}" : "";
    }
}

namespace UnityEngine.AI
{
    // Walks its object in a straight line toward the destination at a fixed speed, and stops on it.
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal override void Tick()
        {
            if (destination is not Vector3 target) return;
            Vector3 way = target - transform.position;
            float reach = speed * Time.deltaTime;
            transform.position = way.magnitude <= reach ? target : transform.position + way * (reach / way.magnitude);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The build list: scene i is the method that creates scene i's objects.
        public static Action[] scenes;
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>
        /// Builds the new scene at once, inside the calling frame, so that frame's later Start and
        /// Update calls already reach the new scene's scripts; Unity's LoadScene completes only in
        /// the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Action build = scenes[sceneBuildIndex];
            Engine.Clear();
            active = sceneBuildIndex;
            build();
            Engine.Awake();
        }
    }
}

namespace UnityEngine.Audio
{
    // Only the namespace is used by the scripts.
    public class AudioMixerGroup : Object { }
}

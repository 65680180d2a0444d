// Stand-in for the Unity engine's value types and helpers (Vector3, Quaternion about z, Color32,
// Bounds, Rect, Mathf, Random, Debug): only what the game's scripts, the start and the tests call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        /// <summary>Equal when less than 0.00001 apart, as the engine compares them.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }

        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

        /// <summary>
        /// Prints each part with full float digits, unlike Unity, which rounds each part to a fixed
        /// number of decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>A turn about z only, all the game's scripts make; quarter turns are exact.</summary>
    public struct Quaternion
    {
        private float zDegrees;

        public Vector3 eulerAngles { get { return new Vector3(0, 0, zDegrees); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            // The x and y angles are dropped, unlike Unity, which builds a full three-axis turn.
            return new Quaternion { zDegrees = ((z % 360f) + 360f) % 360f };
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float cos, sin;
            switch ((int)rotation.zDegrees == rotation.zDegrees ? (int)rotation.zDegrees : -1)
            {
                case 0: cos = 1; sin = 0; break;
                case 90: cos = 0; sin = 1; break;
                case 180: cos = -1; sin = 0; break;
                case 270: cos = 0; sin = -1; break;
                default:
                    double radians = rotation.zDegrees * Math.PI / 180;
                    cos = (float)Math.Cos(radians);
                    sin = (float)Math.Sin(radians);
                    break;
            }
            return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        internal bool Contains(float px, float py)
        {
            return px >= x && px < x + width && py >= y && py < y + height;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }

        public static float Round(float f) { return (float)Math.Round(f); }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>A value from min to max, both included, as the engine's.</summary>
        public static float Range(float min, float max)
        {
            return (float)(min + source.Next(int.MaxValue) / (double)(int.MaxValue - 1) * (max - min));
        }

        /// <summary>A whole number from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to the console, unlike Unity, which sends the message to its own log.
            Console.WriteLine(message);
        }
    }
}

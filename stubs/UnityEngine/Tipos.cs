// Stand-in for Unity: vectors, maths, time, input, saved settings and the listener's volume.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// The comparison is exact here, whereas Unity's operator allows a small tolerance.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Exact, as with Vector2, unlike Unity's comparison with tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Log(float f) => (float)System.Math.Log(f);
        public static float Abs(float f) => System.Math.Abs(f);
        public static int Clamp(int valor, int min, int max) => System.Math.Clamp(valor, min, max);
        public static float Clamp(float valor, float min, float max) => System.Math.Clamp(valor, min, max);
    }

    public static class Random
    {
        static System.Random gerador = new System.Random();

        public static float Range(float min, float max) => min + (float)gerador.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Here frames come only from Motor.Quadro, so setting this changes no timing; in Unity it
        /// sets the target frame rate.
        /// </summary>
        public static int targetFrameRate;
    }

    public enum KeyCode
    {
        A, D, W, P, Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> seguradas = new HashSet<KeyCode>();

        // Keys pressed since the last frame: GetKeyDown sees them for one frame.
        internal static HashSet<KeyCode> novas = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode tecla) => seguradas.Contains(tecla);
        public static bool GetKeyDown(KeyCode tecla) => novas.Contains(tecla);
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> valores = new Dictionary<string, object>();

        public static int GetInt(string chave, int padrao = 0) => valores.TryGetValue(chave, out var v) ? (int)v : padrao;
        public static float GetFloat(string chave, float padrao = 0) => valores.TryGetValue(chave, out var v) ? (float)v : padrao;
        public static void SetInt(string chave, int valor) => valores[chave] = valor;
        public static void SetFloat(string chave, float valor) => valores[chave] = valor;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}

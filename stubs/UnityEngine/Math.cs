// A plain stand-in of the Unity engine's math types, so the game's scripts can run here.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }

        internal Num.Vector3 N => new Num.Vector3(x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => N.Length();
        public float sqrMagnitude => N.LengthSquared();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.N * f);
        public static Vector3 operator *(float f, Vector3 v) => new Vector3(v.N * f);
        public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.N / f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            Num.Vector3 from = current.normalized.N, to = target.normalized.N;
            float angle = MathF.Acos(Math.Clamp(Num.Vector3.Dot(from, to), -1, 1));
            Num.Vector3 axis = Num.Vector3.Cross(from, to);
            if (axis.LengthSquared() < 1e-10f)
            {
                axis = Num.Vector3.Cross(from, Math.Abs(from.Y) < 0.9f ? Num.Vector3.UnitY : Num.Vector3.UnitX);
            }
            Num.Quaternion turn = Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis), Math.Min(angle, maxRadiansDelta));
            float length = current.magnitude + Math.Clamp(target.magnitude - current.magnitude, -maxMagnitudeDelta, maxMagnitudeDelta);
            return new Vector3(Num.Vector3.Transform(from, turn)) * length;
        }

        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Quaternion
    {
        internal Num.Quaternion q;

        internal Quaternion(Num.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);
        internal Quaternion inverse => new Quaternion(Num.Quaternion.Inverse(q));

        public static Quaternion Euler(float x, float y, float z)
        {
            const float radians = MathF.PI / 180;
            return new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(Num.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(Num.Vector3.Transform(v.N, r.q));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        internal Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color green => new Color(0, 1, 0);

        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public static Color operator *(Color c, Color d) => new Color(c.r * d.r, c.g * d.g, c.b * d.b, c.a * d.a);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Matrix4x4
    {
        /// <summary>
        /// Returns an empty matrix and ignores all three arguments, where Unity builds the
        /// translation, rotation and scale matrix.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new Matrix4x4();
    }

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return Lerp(from, to, t * t * (3 - 2 * t));
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The maximum is never reached here, since NextDouble stays below 1; Unity's float Range
        /// and value can both return the maximum.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0, 2 * MathF.PI), ring = MathF.Sqrt(1 - z * z);
                return new Vector3(ring * MathF.Cos(angle), ring * MathF.Sin(angle), z);
            }
        }
    }
}

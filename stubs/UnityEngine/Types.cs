// Stand-in for the Unity engine (namespace UnityEngine): its value types and maths, only the members
// that the game's scripts and the host use.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Value types and maths helpers for the scripts, all plain structs and static functions with
    /// no shared state except the single unseeded System.Random behind both Range overloads.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float __x, float __y)
        {
            x = __x;
            y = __y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public void Normalize()
        {
            float lLength = magnitude;
            if (lLength > 1e-5f)
            {
                x /= lLength;
                y /= lLength;
            }
            else
            {
                x = y = 0;
            }
        }

        public static Vector2 operator +(Vector2 __a, Vector2 __b) { return new Vector2(__a.x + __b.x, __a.y + __b.y); }
        public static Vector2 operator -(Vector2 __a, Vector2 __b) { return new Vector2(__a.x - __b.x, __a.y - __b.y); }
        public static Vector2 operator -(Vector2 __a) { return new Vector2(-__a.x, -__a.y); }
        public static Vector2 operator *(Vector2 __a, float __d) { return new Vector2(__a.x * __d, __a.y * __d); }
        public static Vector2 operator /(Vector2 __a, float __d) { return new Vector2(__a.x / __d, __a.y / __d); }

        public static implicit operator Vector3(Vector2 __v) { return new Vector3(__v.x, __v.y, 0); }
        public static implicit operator Vector2(Vector3 __v) { return new Vector2(__v.x, __v.y); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float __x, float __y, float __z)
        {
            x = __x;
            y = __y;
            z = __z;
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 __a, Vector3 __b) { return new Vector3(__a.x + __b.x, __a.y + __b.y, __a.z + __b.z); }
        public static Vector3 operator -(Vector3 __a, Vector3 __b) { return new Vector3(__a.x - __b.x, __a.y - __b.y, __a.z - __b.z); }
        public static Vector3 operator *(Vector3 __a, float __d) { return new Vector3(__a.x * __d, __a.y * __d, __a.z * __d); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float __x, float __y, float __z, float __w)
        {
            x = __x;
            y = __y;
            z = __z;
            w = __w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>
        /// Degrees; applied z, then x, then y, as the engine does.
        /// </summary>
        public static Quaternion Euler(float __x, float __y, float __z)
        {
            double lX = __x * Math.PI / 360, lY = __y * Math.PI / 360, lZ = __z * Math.PI / 360;
            double cx = Math.Cos(lX), sx = Math.Sin(lX), cy = Math.Cos(lY), sy = Math.Sin(lY), cz = Math.Cos(lZ), sz = Math.Sin(lZ);
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Vector3 operator *(Quaternion __q, Vector3 __v)
        {
            float x2 = __q.x * 2, y2 = __q.y * 2, z2 = __q.z * 2;
            float xx = __q.x * x2, yy = __q.y * y2, zz = __q.z * z2, xy = __q.x * y2, xz = __q.x * z2, yz = __q.y * z2;
            float wx = __q.w * x2, wy = __q.w * y2, wz = __q.w * z2;
            return new Vector3(
                (1 - (yy + zz)) * __v.x + (xy - wz) * __v.y + (xz + wy) * __v.z,
                (xy + wz) * __v.x + (1 - (xx + zz)) * __v.y + (yz - wx) * __v.z,
                (xz - wy) * __v.x + (yz + wx) * __v.y + (1 - (xx + yy)) * __v.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float __r, float __g, float __b, float __a)
        {
            r = __r;
            g = __g;
            b = __b;
            a = __a;
        }

        public Color(float __r, float __g, float __b) : this(__r, __g, __b, 1)
        {
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float __x, float __y, float __width, float __height)
        {
            x = __x;
            y = __y;
            width = __width;
            height = __height;
        }
    }

    public static class Mathf
    {
        public static float Max(float __a, float __b) { return __a > __b ? __a : __b; }
        public static float Min(float __a, float __b) { return __a < __b ? __a : __b; }
        public static int Max(int __a, int __b) { return __a > __b ? __a : __b; }
        public static int Min(int __a, int __b) { return __a < __b ? __a : __b; }

        public static float Clamp(float __value, float __min, float __max)
        {
            return __value < __min ? __min : (__value > __max ? __max : __value);
        }
    }

    public static class Random
    {
        private static System.Random sRandom = new System.Random();

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float __min, float __max)
        {
            return __min + (float)sRandom.NextDouble() * (__max - __min);
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int __min, int __max)
        {
            return __max <= __min ? __min : sRandom.Next(__min, __max);
        }
    }
}

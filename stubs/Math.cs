// Stand-in for the Unity engine: vectors, rotations, colours and random numbers, with Unity's
// conventions (Euler angles in degrees applied Z, then X, then Y; approximate equality).
// System.Numerics does the quaternion arithmetic.
using System;
using Numerics = System.Numerics;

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

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public float magnitude
        {
            get { return MathF.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            // A zero vector gives NaN parts here, because it divides by a magnitude of zero. Unity
            // returns the zero vector for any magnitude of 1e-5 or less.
            get { return this / magnitude; }
        }

        internal Numerics.Vector3 Numeric
        {
            get { return new Numerics.Vector3(x, y, z); }
        }

        internal static Vector3 From(Numerics.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        // Equal when closer than 1e-5, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return Numeric.GetHashCode();
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
        }
    }

    public struct Quaternion
    {
        private const float Deg2Rad = MathF.PI / 180f;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        private Numerics.Quaternion Numeric
        {
            get { return new Numerics.Quaternion(x, y, z, w); }
        }

        private static Quaternion From(Numerics.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        // Rotates by z degrees around Z, then x around X, then y around Y.
        public static Quaternion Euler(Vector3 euler)
        {
            return From(Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * Deg2Rad, euler.x * Deg2Rad, euler.z * Deg2Rad));
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return From(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis.Numeric), angle * Deg2Rad));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return From(Numerics.Quaternion.Inverse(rotation.Numeric));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            // The product is normalised here. Unity's operator multiplies without normalising, so
            // a non-unit input carries its length into Unity's result.
            return From(Numerics.Quaternion.Normalize(a.Numeric * b.Numeric));
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Vector3.From(Numerics.Vector3.Transform(point.Numeric, rotation.Numeric));
        }

        // Equal when the rotations are within about a tenth of a degree, as in Unity.
        public static bool operator ==(Quaternion a, Quaternion b)
        {
            return Numerics.Quaternion.Dot(a.Numeric, b.Numeric) > 1f - 1e-6f;
        }

        public static bool operator !=(Quaternion a, Quaternion b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion q && this == q;
        }

        public override int GetHashCode()
        {
            return Numeric.GetHashCode();
        }

        // The angle in degrees between two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = MathF.Min(MathF.Abs(Numerics.Quaternion.Dot(a.Numeric, b.Numeric)), 1f);
            return dot > 1f - 1e-6f ? 0f : MathF.Acos(dot) * 2f / Deg2Rad;
        }

        // Turns by at most maxDegreesDelta, landing exactly on the target.
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            return angle <= maxDegreesDelta ? to : From(Numerics.Quaternion.Slerp(from.Numeric, to.Numeric, maxDegreesDelta / angle));
        }

        // The rotation whose forward (Z) axis points along forward, with Y as close to up as it can be.
        public static Quaternion LookRotation(Vector3 forward)
        {
            // A zero forward gives NaN here, since Normalize of a zero vector has no length to
            // divide by. Unity returns identity for a zero forward.
            Numerics.Vector3 z = Numerics.Vector3.Normalize(forward.Numeric);
            Numerics.Vector3 x = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(Numerics.Vector3.UnitY, z));
            Numerics.Vector3 y = Numerics.Vector3.Cross(z, x);
            return From(Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(
                x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f)));
        }

        // The shortest rotation that turns fromDirection to toDirection.
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Numerics.Vector3 from = Numerics.Vector3.Normalize(fromDirection.Numeric);
            Numerics.Vector3 to = Numerics.Vector3.Normalize(toDirection.Numeric);
            Numerics.Vector3 axis = Numerics.Vector3.Cross(from, to);
            float angle = MathF.Atan2(axis.Length(), Numerics.Vector3.Dot(from, to));
            if (axis.Length() < 1e-6f)
            {
                // Opposite directions: turn half way round any axis at right angles.
                axis = Numerics.Vector3.Cross(from, MathF.Abs(from.X) < 0.9f ? Numerics.Vector3.UnitX : Numerics.Vector3.UnitY);
            }
            return From(Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis), angle));
        }

        // Euler angles in degrees from 0 to 360, in Unity's order.
        public Vector3 eulerAngles
        {
            get
            {
                return new Vector3(
                    Degrees(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
                    Degrees(MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))),
                    Degrees(MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))));
            }
        }

        private static float Degrees(float radians)
        {
            // Rounding to three decimals belongs to this stub. Unity returns the unrounded angles,
            // so it can give 359.9999 where this gives 0 (359.9999 rounds to 360, and 360 % 360 is
            // 0).
            float degrees = MathF.Round(radians / Deg2Rad, 3) % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color color, float factor)
        {
            return new Color(color.r * factor, color.g * factor, color.b * factor, color.a * factor);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
        }
    }

    public static class Mathf
    {
        // The sRGB curve.
        public static float LinearToGammaSpace(float value)
        {
            return value <= 0.0031308f ? value * 12.92f : 1.055f * MathF.Pow(value, 1f / 2.4f) - 0.055f;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            // The same seed gives a different sequence from Unity's own generator, so seeded
            // results here do not match a Unity build.
            generator = new System.Random(seed);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble is always below 1, so maxInclusive itself is never returned. Unity's
            // float Range can return either end.
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): value types Vector2, Vector3, Quaternion, Color, Color32, Rect and Mathf.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 2D vector with Unity's arithmetic.
    /// </summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;

        /// <summary>Creates a vector from its components.</summary>
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        /// <summary>(0, 0).</summary>
        public static Vector2 zero => new Vector2(0f, 0f);
        /// <summary>(1, 1).</summary>
        public static Vector2 one => new Vector2(1f, 1f);

        /// <summary>Length of the vector.</summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        /// <summary>Squared length of the vector.</summary>
        public float sqrMagnitude => x * x + y * y;

        /// <summary>This vector with length 1, or zero when it is too short to normalise.</summary>
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > Vector3.kEpsilon ? this / m : zero;
            }
        }

        /// <summary>Distance between two points.</summary>
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        /// <summary>Dot product.</summary>
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        /// <summary>Component-wise product.</summary>
        public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        /// <summary>Approximate equality, as in Unity.</summary>
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        /// <summary>Drops z.</summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>Adds z = 0.</summary>
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        /// <summary>Exact equality.</summary>
        public bool Equals(Vector2 other) => x.Equals(other.x) && y.Equals(other.y);
        public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);

        /// <summary>Formats as Unity does: "(x, y)" with two decimals.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    /// <summary>
    /// A 3D vector with Unity's arithmetic.
    /// </summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        /// <summary>Smallest length Unity treats as non-zero.</summary>
        public const float kEpsilon = 1e-5f;

        /// <summary>X component.</summary>
        public float x;
        /// <summary>Y component.</summary>
        public float y;
        /// <summary>Z component.</summary>
        public float z;

        /// <summary>Creates a vector from its components.</summary>
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        /// <summary>Creates a vector with z = 0.</summary>
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

        /// <summary>(0, 0, 0).</summary>
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        /// <summary>(1, 1, 1).</summary>
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        /// <summary>Length of the vector.</summary>
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>Squared length of the vector.</summary>
        public float sqrMagnitude => x * x + y * y + z * z;

        /// <summary>This vector with length 1, or zero when it is too short to normalise.</summary>
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > kEpsilon ? this / m : zero;
            }
        }

        /// <summary>Distance between two points.</summary>
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>Dot product.</summary>
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>Component-wise product.</summary>
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Moves toward target over about smoothTime seconds of Time.deltaTime, as a critically damped spring.</summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
            => SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);

        /// <summary>Moves toward target over about smoothTime seconds, no faster than maxSpeed (Unity's algorithm).</summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);

            Vector3 change = current - target;
            Vector3 originalTo = target;
            float maxChange = maxSpeed * smoothTime;
            float sqr = change.sqrMagnitude;
            if (sqr > maxChange * maxChange)
                change = change / (float)Math.Sqrt(sqr) * maxChange;
            target = current - change;

            Vector3 temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            Vector3 output = target + (change + temp) * exp;

            if (Dot(originalTo - current, output - originalTo) > 0f)
            {
                output = originalTo;
                currentVelocity = zero;
            }
            return output;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>Approximate equality, as in Unity.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < kEpsilon * kEpsilon;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>Exact equality.</summary>
        public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        /// <summary>Formats as Unity does: "(x, y, z)" with two decimals.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>
    /// A rotation. The stand-in keeps it as Euler angles in degrees (each in [0, 360)).
    /// </summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        private Vector3 _euler;

        /// <summary>No rotation.</summary>
        public static Quaternion identity => new Quaternion();

        /// <summary>The rotation as Euler angles in degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get => _euler;
            set => _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        /// <summary>A rotation of z, x then y degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));

        /// <summary>A rotation from Euler angles in degrees.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            Quaternion q = new Quaternion();
            q.eulerAngles = euler;
            return q;
        }

        /// <summary>Composes two rotations by adding their Euler angles (exact for rotations about one axis).</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(a._euler + b._euler);

        public static bool operator ==(Quaternion a, Quaternion b) => a._euler == b._euler;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
        public bool Equals(Quaternion other) => _euler.Equals(other._euler);
        public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
        public override int GetHashCode() => _euler.GetHashCode();

        /// <summary>Formats the Euler angles.</summary>
        public override string ToString() => "Euler" + _euler;

        private static float Wrap(float degrees)
        {
            float d = degrees % 360f;
            return d < 0f ? d + 360f : d;
        }
    }

    /// <summary>
    /// An RGBA colour with float components in [0, 1].
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Creates a colour from its components.</summary>
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        /// <summary>Creates an opaque colour.</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        /// <summary>(1, 1, 1, 1).</summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        /// <summary>(0, 0, 0, 0).</summary>
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>Converts from bytes (divided by 255).</summary>
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public static bool operator ==(Color x, Color y) => x.Equals(y);
        public static bool operator !=(Color x, Color y) => !x.Equals(y);
        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        /// <summary>Formats as Unity does: "RGBA(r, g, b, a)" with three decimals.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    /// <summary>
    /// An RGBA colour with byte components.
    /// </summary>
    [Serializable]
    public struct Color32
    {
        /// <summary>Red.</summary>
        public byte r;
        /// <summary>Green.</summary>
        public byte g;
        /// <summary>Blue.</summary>
        public byte b;
        /// <summary>Alpha.</summary>
        public byte a;

        /// <summary>Creates a colour from its components.</summary>
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        /// <summary>Converts from floats (clamped, times 255, rounded).</summary>
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        /// <summary>Formats as Unity does: "RGBA(r, g, b, a)".</summary>
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";

        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    }

    /// <summary>
    /// An axis-aligned rectangle: position of its minimum corner and its size.
    /// </summary>
    [Serializable]
    public struct Rect
    {
        /// <summary>Creates a rectangle.</summary>
        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        /// <summary>Left edge.</summary>
        public float x { get; set; }
        /// <summary>Bottom edge.</summary>
        public float y { get; set; }
        /// <summary>Width.</summary>
        public float width { get; set; }
        /// <summary>Height.</summary>
        public float height { get; set; }

        /// <summary>Minimum corner.</summary>
        public Vector2 position => new Vector2(x, y);
        /// <summary>Width and height.</summary>
        public Vector2 size => new Vector2(width, height);
        /// <summary>Bottom edge.</summary>
        public float yMin => y;

        /// <summary>Formats as Unity does.</summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    /// <summary>
    /// Float maths helpers.
    /// </summary>
    public struct Mathf
    {
        /// <summary>Pi.</summary>
        public const float PI = (float)Math.PI;

        /// <summary>Absolute value.</summary>
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>Absolute value.</summary>
        public static int Abs(int value) => Math.Abs(value);
        /// <summary>Smaller of two values.</summary>
        public static float Min(float a, float b) => a < b ? a : b;
        /// <summary>Smaller of two values.</summary>
        public static int Min(int a, int b) => a < b ? a : b;
        /// <summary>Larger of two values.</summary>
        public static float Max(float a, float b) => a > b ? a : b;
        /// <summary>Larger of two values.</summary>
        public static int Max(int a, int b) => a > b ? a : b;

        /// <summary>Clamps value to [min, max].</summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps value to [min, max].</summary>
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps value to [0, 1].</summary>
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>Smallest integer not below f.</summary>
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        /// <summary>Largest integer not above f.</summary>
        public static float Floor(float f) => (float)Math.Floor(f);
        /// <summary>Nearest integer; halves go to the even one, as in Unity.</summary>
        public static float Round(float f) => (float)Math.Round(f);

        /// <summary>Square root.</summary>
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        /// <summary>Angle in radians whose tangent is y/x.</summary>
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }
}

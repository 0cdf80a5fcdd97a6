// Stand-in for the Unity engine, which is not rebuilt here: the vector, rotation and matrix maths,
// Mathf and Random that the scripts call.
using System;
using System.Globalization;

namespace UnityEngine {
public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    /// <summary>Equal within 1e-5, as in Unity.</summary>
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    /// <summary>
    /// This prints at most two decimals and drops trailing zeros, giving (1, 0.5, 0) where Unity
    /// prints fixed decimals such as (1.00, 0.50, 0.00).
    /// </summary>
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float degrees, Vector3 axis) {
        double half = degrees * Math.PI / 360;
        Vector3 a = axis.normalized * (float)Math.Sin(half);
        return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
    }
    /// <summary>Degrees about z, then x, then y, as in Unity.</summary>
    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }

    /// <summary>Looks along forward with y up; a zero vector gives identity.</summary>
    public static Quaternion LookRotation(Vector3 forward) {
        Vector3 f = forward.normalized;
        if (f == Vector3.zero) return identity;
        Vector3 r = Vector3.Cross(Vector3.up, f).normalized;
        if (r == Vector3.zero) r = new Vector3(1, 0, 0);
        Vector3 u = Vector3.Cross(f, r);
        float trace = r.x + u.y + f.z;
        if (trace > 0) {
            float s = (float)Math.Sqrt(trace + 1) * 2;
            return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
        }
        if (r.x > u.y && r.x > f.z) {
            float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
            return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
        }
        if (u.y > f.z) {
            float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
            return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
        }
        float s2 = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
        return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, s2 / 4, (r.y - u.x) / s2);
    }
    /// <summary>Spherical interpolation along the shorter arc, t clamped to 0..1.</summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
        t = Math.Clamp(t, 0, 1);
        double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
        double wa = 1 - t, wb = t;
        if (dot < 0.9995) {
            double angle = Math.Acos(dot), sin = Math.Sin(angle);
            wa = Math.Sin((1 - t) * angle) / sin;
            wb = Math.Sin(t * angle) / sin;
        }
        Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
        float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }
}

/// <summary>An affine 4x4 matrix, rows by columns.</summary>
public struct Matrix4x4 {
    float[] m;
    float this[int row, int column] => m == null ? 0 : m[row * 4 + column];
    public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) {
        Vector3 c0 = rotation * new Vector3(scale.x, 0, 0), c1 = rotation * new Vector3(0, scale.y, 0), c2 = rotation * new Vector3(0, 0, scale.z);
        return new Matrix4x4 { m = new[] { c0.x, c1.x, c2.x, position.x, c0.y, c1.y, c2.y, position.y, c0.z, c1.z, c2.z, position.z, 0, 0, 0, 1 } };
    }
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
        float[] r = new float[16];
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
        return new Matrix4x4 { m = r };
    }
    public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
        this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
        this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
        this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
    /// <summary>
    /// Only the top three rows are inverted, as an affine matrix, and the bottom row is set to 0 0
    /// 0 1. Unity inverts the full 4x4, so its projection matrices invert too.
    /// </summary>
    public Matrix4x4 inverse {
        get {
            float[] r = new float[16];
            float det = this[0, 0] * (this[1, 1] * this[2, 2] - this[1, 2] * this[2, 1])
                      - this[0, 1] * (this[1, 0] * this[2, 2] - this[1, 2] * this[2, 0])
                      + this[0, 2] * (this[1, 0] * this[2, 1] - this[1, 1] * this[2, 0]);
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) {
                int i1 = (j + 1) % 3, i2 = (j + 2) % 3, j1 = (i + 1) % 3, j2 = (i + 2) % 3;
                r[i * 4 + j] = (this[i1, j1] * this[i2, j2] - this[i1, j2] * this[i2, j1]) / det;
            }
            for (int i = 0; i < 3; i++) r[i * 4 + 3] = -(r[i * 4] * this[0, 3] + r[i * 4 + 1] * this[1, 3] + r[i * 4 + 2] * this[2, 3]);
            r[15] = 1;
            return new Matrix4x4 { m = r };
        }
    }
}

public static class Mathf {
    public static float Ceil(float f) => (float)Math.Ceiling(f);
    public static float Floor(float f) => (float)Math.Floor(f);
}

public static class Random {
    static System.Random generator = new System.Random();
    /// <summary>
    /// A System.Random is reseeded here, so a given seed yields a different sequence from the one
    /// Unity's generator gives for it.
    /// </summary>
    public static void InitState(int seed) => generator = new System.Random(seed);
    /// <summary>Both ends included.</summary>
    public static float Range(float min, float max) => min + (float)(generator.Next() / (double)(int.MaxValue - 1)) * (max - min);
    /// <summary>max left out.</summary>
    public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    public static Vector3 insideUnitSphere {
        get {
            while (true) {
                Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                if (p.magnitude <= 1) return p;
            }
        }
    }
}
}

// Stand-in for UnityEngine's math types (headless .NET build): Quaternion, with Unity's ZXY Euler order.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Euler angles in degrees, each in [0, 360) like Unity (values within ~0.0057 below zero stay negative).
        public Vector3 eulerAngles
        {
            // Read-only in this stub; Unity's eulerAngles also has a setter that rebuilds the
            // rotation from the given angles.
            get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        // Rotation by z degrees around the z axis, then x around x, then y around y (Unity's order).
        public static Quaternion Euler(float x, float y, float z)
        {
            return FromEulerRad(new Vector3(x, y, z) * Mathf.Deg2Rad);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return FromEulerRad(euler * Mathf.Deg2Rad);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (mag < Vector3.kEpsilon)
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / mag;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float sqr = Dot(rotation, rotation);
            if (sqr < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(-rotation.x / sqr, -rotation.y / sqr, -rotation.z / sqr, rotation.w / sqr);
        }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            // q and -q are the same rotation: go along the shorter arc.
            float sign = Dot(a, b) < 0f ? -1f : 1f;
            Quaternion r = new Quaternion(
                a.x + t * (sign * b.x - a.x),
                a.y + t * (sign * b.y - a.y),
                a.z + t * (sign * b.z - a.z),
                a.w + t * (sign * b.w - a.w));
            return Normalize(r);
        }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            a = Normalize(a);
            b = Normalize(b);
            double dot = Dot(a, b);
            if (dot < 0.0)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            if (dot > 0.9995)
            {
                return LerpUnclamped(a, b, t);
            }
            double theta = Math.Acos(dot);
            double sinTheta = Math.Sin(theta);
            double wa = Math.Sin((1.0 - t) * theta) / sinTheta;
            double wb = Math.Sin(t * theta) / sinTheta;
            return Normalize(new Quaternion(
                (float)(wa * a.x + wb * b.x),
                (float)(wa * a.y + wb * b.y),
                (float)(wa * a.z + wb * b.z),
                (float)(wa * a.w + wb * b.w)));
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Rotates the point by the rotation.
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx = rotation.x * x2;
            float yy = rotation.y * y2;
            float zz = rotation.z * z2;
            float xy = rotation.x * y2;
            float xz = rotation.x * z2;
            float yz = rotation.y * z2;
            float wx = rotation.w * x2;
            float wy = rotation.w * y2;
            float wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        // q = qY * qX * qZ: z applied first, then x, then y.
        private static Quaternion FromEulerRad(Vector3 euler)
        {
            double hx = euler.x * 0.5;
            double hy = euler.y * 0.5;
            double hz = euler.z * 0.5;
            double sx = Math.Sin(hx);
            double cx = Math.Cos(hx);
            double sy = Math.Sin(hy);
            double cy = Math.Cos(hy);
            double sz = Math.Sin(hz);
            double cz = Math.Cos(hz);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        // Inverse of FromEulerRad, from the rotation matrix R = Ry * Rx * Rz.
        private static Vector3 ToEulerRad(Quaternion q)
        {
            double qx = q.x;
            double qy = q.y;
            double qz = q.z;
            double qw = q.w;
            double n = qx * qx + qy * qy + qz * qz + qw * qw;
            if (n < 1e-30)
            {
                return Vector3.zero;
            }
            double s = 2.0 / n;
            double m00 = 1.0 - s * (qy * qy + qz * qz);
            double m01 = s * (qx * qy - qw * qz);
            double m02 = s * (qx * qz + qw * qy);
            double m10 = s * (qx * qy + qw * qz);
            double m11 = 1.0 - s * (qx * qx + qz * qz);
            double m12 = s * (qy * qz - qw * qx);
            double m22 = 1.0 - s * (qx * qx + qy * qy);

            double sinX = -m12;
            if (sinX >= 0.999999)
            {
                // Gimbal lock at x = +90: only y - z is defined; Unity puts it all in y.
                return new Vector3((float)(Math.PI / 2.0), (float)Math.Atan2(m01, m00), 0f);
            }
            if (sinX <= -0.999999)
            {
                return new Vector3((float)(-Math.PI / 2.0), (float)Math.Atan2(-m01, m00), 0f);
            }
            return new Vector3((float)Math.Asin(sinX), (float)Math.Atan2(m02, m22), (float)Math.Atan2(m10, m11));
        }

        private static Vector3 MakePositive(Vector3 euler)
        {
            const float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            const float positiveFlip = 360f + negativeFlip;
            for (int i = 0; i < 3; i++)
            {
                if (euler[i] < negativeFlip)
                {
                    euler[i] += 360f;
                }
                else if (euler[i] > positiveFlip)
                {
                    euler[i] -= 360f;
                }
            }
            return euler;
        }
    }
}

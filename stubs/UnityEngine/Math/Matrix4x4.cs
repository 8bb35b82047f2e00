// Stand-in for Unity's Matrix4x4 (UnityEngine): column-major 4x4 matrix, column vectors (M * v).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        // mRC = row R, column C; declared column by column as Unity does.
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        // Column-major index: 0..3 is the first column.
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero => new Matrix4x4();

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public bool isIdentity => this == identity;

        public Vector4 GetColumn(int index)
        {
            switch (index)
            {
                case 0: return new Vector4(m00, m10, m20, m30);
                case 1: return new Vector4(m01, m11, m21, m31);
                case 2: return new Vector4(m02, m12, m22, m32);
                case 3: return new Vector4(m03, m13, m23, m33);
                default: throw new IndexOutOfRangeException("Invalid column index!");
            }
        }

        public Vector4 GetRow(int index)
        {
            switch (index)
            {
                case 0: return new Vector4(m00, m01, m02, m03);
                case 1: return new Vector4(m10, m11, m12, m13);
                case 2: return new Vector4(m20, m21, m22, m23);
                case 3: return new Vector4(m30, m31, m32, m33);
                default: throw new IndexOutOfRangeException("Invalid row index!");
            }
        }

        public void SetColumn(int index, Vector4 column)
        {
            this[0, index] = column.x; this[1, index] = column.y; this[2, index] = column.z; this[3, index] = column.w;
        }

        public void SetRow(int index, Vector4 row)
        {
            this[index, 0] = row.x; this[index, 1] = row.y; this[index, 2] = row.z; this[index, 3] = row.w;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
            m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
            m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
            m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
            m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);

        // Approximate, column by column (Vector4 ==).
        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
            => lhs.GetColumn(0) == rhs.GetColumn(0) && lhs.GetColumn(1) == rhs.GetColumn(1)
            && lhs.GetColumn(2) == rhs.GetColumn(2) && lhs.GetColumn(3) == rhs.GetColumn(3);
        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !(lhs == rhs);

        // Full transform with projective divide by w.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        public Plane TransformPlane(Plane plane)
        {
            Matrix4x4 ittrans = inverse;
            Vector3 n = plane.normal;
            float d = plane.distance;
            // Planes transform by the inverse transpose.
            float x = ittrans.m00 * n.x + ittrans.m10 * n.y + ittrans.m20 * n.z + ittrans.m30 * d;
            float y = ittrans.m01 * n.x + ittrans.m11 * n.y + ittrans.m21 * n.z + ittrans.m31 * d;
            float z = ittrans.m02 * n.x + ittrans.m12 * n.y + ittrans.m22 * n.z + ittrans.m32 * d;
            float w = ittrans.m03 * n.x + ittrans.m13 * n.y + ittrans.m23 * n.z + ittrans.m33 * d;
            float len = (float)Math.Sqrt(x * x + y * y + z * z);
            return len > 0f ? new Plane(new Vector3(x / len, y / len, z / len), w / len) : new Plane(new Vector3(x, y, z), w);
        }

        public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f };

        public static Matrix4x4 Translate(Vector3 v)
        {
            Matrix4x4 m = identity;
            m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
            return m;
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = 1f - (yy + zz); m.m01 = xy - wz; m.m02 = xz + wy;
            m.m10 = xy + wz; m.m11 = 1f - (xx + zz); m.m12 = yz - wx;
            m.m20 = xz - wy; m.m21 = yz + wx; m.m22 = 1f - (xx + yy);
            m.m33 = 1f;
            return m;
        }

        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        public static bool ValidTRS(Matrix4x4 m) => m.m30 == 0f && m.m31 == 0f && m.m32 == 0f && m.m33 == 1f && Math.Abs(m.determinant) > 1e-12f;
        public bool ValidTRS() => ValidTRS(this);

        public Matrix4x4 transpose => Transpose(this);

        public static Matrix4x4 Transpose(Matrix4x4 m)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = m[j, i];
            return r;
        }

        public float determinant => Determinant(this);

        public static float Determinant(Matrix4x4 m)
        {
            // Laplace expansion with 2x2 sub-determinants of the bottom two rows.
            double s0 = (double)m.m20 * m.m31 - (double)m.m21 * m.m30;
            double s1 = (double)m.m20 * m.m32 - (double)m.m22 * m.m30;
            double s2 = (double)m.m20 * m.m33 - (double)m.m23 * m.m30;
            double s3 = (double)m.m21 * m.m32 - (double)m.m22 * m.m31;
            double s4 = (double)m.m21 * m.m33 - (double)m.m23 * m.m31;
            double s5 = (double)m.m22 * m.m33 - (double)m.m23 * m.m32;
            double c0 = m.m11 * s5 - m.m12 * s4 + m.m13 * s3;
            double c1 = m.m10 * s5 - m.m12 * s2 + m.m13 * s1;
            double c2 = m.m10 * s4 - m.m11 * s2 + m.m13 * s0;
            double c3 = m.m10 * s3 - m.m11 * s1 + m.m12 * s0;
            return (float)(m.m00 * c0 - m.m01 * c1 + m.m02 * c2 - m.m03 * c3);
        }

        public Matrix4x4 inverse => Inverse(this);

        // General inverse by cofactors (in double); a singular matrix gives Matrix4x4.zero.
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double[] a = new double[16];
            for (int i = 0; i < 16; i++) a[i] = m[i % 4, i / 4];
            double A(int r, int c) => a[r + c * 4];
            double Minor(int r, int c)
            {
                int[] rows = new int[3], cols = new int[3];
                for (int i = 0, k = 0; i < 4; i++) if (i != r) rows[k++] = i;
                for (int i = 0, k = 0; i < 4; i++) if (i != c) cols[k++] = i;
                return A(rows[0], cols[0]) * (A(rows[1], cols[1]) * A(rows[2], cols[2]) - A(rows[1], cols[2]) * A(rows[2], cols[1]))
                     - A(rows[0], cols[1]) * (A(rows[1], cols[0]) * A(rows[2], cols[2]) - A(rows[1], cols[2]) * A(rows[2], cols[0]))
                     + A(rows[0], cols[2]) * (A(rows[1], cols[0]) * A(rows[2], cols[1]) - A(rows[1], cols[1]) * A(rows[2], cols[0]));
            }
            double[,] cof = new double[4, 4];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    cof[r, c] = ((r + c) % 2 == 0 ? 1 : -1) * Minor(r, c);
            double det = A(0, 0) * cof[0, 0] + A(0, 1) * cof[0, 1] + A(0, 2) * cof[0, 2] + A(0, 3) * cof[0, 3];
            if (det == 0 || double.IsNaN(det)) return zero;
            Matrix4x4 inv = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    inv[r, c] = (float)(cof[c, r] / det); // adjugate = transposed cofactors
            return inv;
        }

        // Rotation part with scale divided out.
        public Quaternion rotation
        {
            get
            {
                Vector3 c0 = new Vector3(m00, m10, m20), c1 = new Vector3(m01, m11, m21), c2 = new Vector3(m02, m12, m22);
                float s0 = c0.magnitude, s1 = c1.magnitude, s2 = c2.magnitude;
                if (Vector3.Dot(Vector3.Cross(c0, c1), c2) < 0f) s0 = -s0;
                if (s0 == 0f || s1 == 0f || s2 == 0f) return Quaternion.identity;
                c0 /= s0; c1 /= s1; c2 /= s2;
                return Quaternion.FromMatrix(c0.x, c1.x, c2.x, c0.y, c1.y, c2.y, c0.z, c1.z, c2.z);
            }
        }

        // Length of each basis column; x negated when the 3x3 part mirrors.
        public Vector3 lossyScale
        {
            get
            {
                Vector3 c0 = new Vector3(m00, m10, m20), c1 = new Vector3(m01, m11, m21), c2 = new Vector3(m02, m12, m22);
                float sx = c0.magnitude;
                if (Vector3.Dot(Vector3.Cross(c0, c1), c2) < 0f) sx = -sx;
                return new Vector3(sx, c1.magnitude, c2.magnitude);
            }
        }

        // OpenGL-style projection: camera looks down -z, depth maps to [-1, 1].
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
            float depth = zNear - zFar;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cot / aspect;
            m.m11 = cot;
            m.m22 = (zFar + zNear) / depth;
            m.m23 = 2f * zFar * zNear / depth;
            m.m32 = -1f;
            return m;
        }

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left);
            m.m11 = 2f / (top - bottom);
            m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left);
            m.m13 = -(top + bottom) / (top - bottom);
            m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }

        public static Matrix4x4 Frustum(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = 2f * zNear / (right - left);
            m.m02 = (right + left) / (right - left);
            m.m11 = 2f * zNear / (top - bottom);
            m.m12 = (top + bottom) / (top - bottom);
            m.m22 = -(zFar + zNear) / (zFar - zNear);
            m.m23 = -2f * zFar * zNear / (zFar - zNear);
            m.m32 = -1f;
            return m;
        }

        // Object-to-world matrix placing an object at "from" with +z towards "to".
        public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
        {
            Matrix4x4 m = Rotate(Quaternion.LookRotation(to - from, up));
            m.m03 = from.x; m.m13 = from.y; m.m23 = from.z;
            return m;
        }

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

        public bool Equals(Matrix4x4 other)
        {
            for (int i = 0; i < 16; i++) if (!this[i].Equals(other[i])) return false;
            return true;
        }

        /// <summary>
        /// HashCode.Combine is seeded per process, so this hash changes from one run to the next,
        /// unlike Unity, which XORs shifted column hashes and so gives the same value on every run.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F5";
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture;
            var sb = new System.Text.StringBuilder();
            for (int r = 0; r < 4; r++)
                sb.Append(Mathf.Fmt(this[r, 0], format, formatProvider)).Append('\t')
                  .Append(Mathf.Fmt(this[r, 1], format, formatProvider)).Append('\t')
                  .Append(Mathf.Fmt(this[r, 2], format, formatProvider)).Append('\t')
                  .Append(Mathf.Fmt(this[r, 3], format, formatProvider)).Append('\n');
            return sb.ToString();
        }
    }
}

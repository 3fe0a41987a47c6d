// Stand-in for SlimDX (the DirectX wrapper, which needs Windows and a GPU): only the types and
// members that the engine calls. The math here is real, in SlimDX's row-vector convention: a
// point is a row vector multiplied on the left, so A * B applies A first, then B.
using System;
using System.Drawing;

namespace SlimDX
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(); } }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Color4
    {
        public float Red, Green, Blue, Alpha;

        public Color4(Color color)
        {
            Red = color.R / 255f;
            Green = color.G / 255f;
            Blue = color.B / 255f;
            Alpha = color.A / 255f;
        }
    }

    public struct Matrix
    {
        // Row-major; null stands for the zero matrix, as default(Matrix) is.
        private readonly float[] m;

        private Matrix(float[] values) { m = values; }

        private float this[int row, int column] { get { return m == null ? 0 : m[row * 4 + column]; } }

        private static Matrix Make(Func<int, int, float> cell)
        {
            float[] values = new float[16];
            for (int i = 0; i < 16; i++)
                values[i] = cell(i / 4, i % 4);
            return new Matrix(values);
        }

        public static Matrix Identity { get { return Make((r, c) => r == c ? 1 : 0); } }

        public static Matrix Scaling(Vector3 scale)
        {
            float[] diagonal = { scale.X, scale.Y, scale.Z, 1 };
            return Make((r, c) => r == c ? diagonal[r] : 0);
        }

        /// <summary>
        /// The offset stands in row 3, where a row vector with w = 1 picks it up.
        /// </summary>
        public static Matrix Translation(Vector3 offset)
        {
            float[] row = { offset.X, offset.Y, offset.Z, 1 };
            return Make((r, c) => r == 3 ? row[c] : r == c ? 1 : 0);
        }

        /// <summary>
        /// Roll about Z first, then pitch about X, then yaw about Y, angles in radians.
        /// </summary>
        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            return Rotation(0, 1, roll) * Rotation(1, 2, pitch) * Rotation(2, 0, yaw);
        }

        // Turns axis a toward axis b by angle, e.g. (0, 1) is about Z, X toward Y.
        private static Matrix Rotation(int a, int b, float angle)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return Make((r, c) =>
                (r == a && c == a) || (r == b && c == b) ? cos
                : r == a && c == b ? sin
                : r == b && c == a ? -sin
                : r == c && r != a && r != b ? 1 : 0);
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            return Make((r, c) =>
                left[r, 0] * right[0, c] + left[r, 1] * right[1, c] + left[r, 2] * right[2, c] + left[r, 3] * right[3, c]);
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting; a singular matrix gives non-finite
        /// values.
        /// </summary>
        public static Matrix Invert(Matrix matrix)
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    a[r, c] = matrix[r, c];
                    a[r, c + 4] = r == c ? 1 : 0;
                }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                for (int c = 0; c < 8; c++)
                {
                    double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
                }
                double p = a[col, col];
                for (int c = 0; c < 8; c++) a[col, c] /= p;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col) continue;
                    double f = a[r, col];
                    for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
                }
            }
            return Make((r, c) => (float)a[r, c + 4]);
        }

        /// <summary>
        /// The engine reads SlimDX's indexed Rows property through its accessor.
        /// </summary>
        public Vector4 get_Rows(int row)
        {
            return new Vector4(this[row, 0], this[row, 1], this[row, 2], this[row, 3]);
        }
    }
}

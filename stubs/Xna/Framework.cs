// Stand-in for the XNA Framework, not the real library: only the math and vertex types that
// ContentProcessors calls, written from those callers.
using System;
using System.Linq;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A two-component vector.
    /// </summary>
    public record struct Vector2(float X, float Y)
    {
        public float X = X;
        public float Y = Y;
    }

    /// <summary>
    /// A three-component vector.
    /// </summary>
    public record struct Vector3(float X, float Y, float Z)
    {
        public float X = X;
        public float Y = Y;
        public float Z = Z;

        public static Vector3 Zero => default;

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Scales this vector to length one; a zero vector gives non-finite components.
        /// </summary>
        public void Normalize()
        {
            float scale = 1f / MathF.Sqrt(X * X + Y * Y + Z * Z);
            X *= scale;
            Y *= scale;
            Z *= scale;
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A vertex with a position, a normal and one texture coordinate.
    /// </summary>
    public record struct VertexPositionNormalTexture(Vector3 Position, Vector3 Normal, Vector2 TextureCoordinate)
    {
        public Vector3 Position = Position;
        public Vector3 Normal = Normal;
        public Vector2 TextureCoordinate = TextureCoordinate;
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        TextureCoordinate,
        PointSize,
        Color,
    }

    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Color,
    }

    /// <summary>
    /// One element of a vertex: where it starts in the vertex, how it is stored and what it means.
    /// </summary>
    public struct VertexElement
    {
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;
    }

    public static class VertexDeclaration
    {
        /// <summary>
        /// Bytes of one vertex: the end of the element that ends last. This stand-in packs every
        /// vertex into one stream, so stream is not looked at.
        /// </summary>
        public static int GetVertexStrideSize(VertexElement[] elements, int stream)
        {
            return elements.Max(element => element.Offset + SizeOf(element.VertexElementFormat));
        }

        internal static int SizeOf(VertexElementFormat format)
        {
            return format switch
            {
                VertexElementFormat.Vector2 => 8,
                VertexElementFormat.Vector3 => 12,
                _ => 4,
            };
        }
    }
}

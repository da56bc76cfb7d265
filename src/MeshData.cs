using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//NOTE: This must be the same namespace as the content processor project,
// so the referencing projects can find the same MeshData type reference.
namespace ContentProcessors
{
    /// <summary>
    /// Holds per-part material values; nothing here fills or serializes it, so adding it to the
    /// content binary needs matching writer and reader changes.
    /// </summary>
    public class MeshPartData
    {
        public Vector3 DiffuseColor;
        public Vector3 SpecularColor;
        public float SpecularPower;
    }

    /// <summary>
    /// Pipeline intermediary objected returned by the custom processor,
    /// used by the custom model writer. Its fields will be serialized
    /// to the content binary.
    /// </summary>
    public class MeshData
    {
        public VertexPositionNormalTexture[] Vertices;
        public int[] Indices;
        public Vector3[] FaceNormals;

        /// <summary>
        /// Stores the given arrays as they are; callers keep sharing them.
        /// </summary>
        public MeshData(VertexPositionNormalTexture[] Vertices, int[] Indices, Vector3[] pFaceNormals)
        {
            this.Vertices = Vertices;
            this.Indices = Indices;
            this.FaceNormals = pFaceNormals;
        }
    }
}

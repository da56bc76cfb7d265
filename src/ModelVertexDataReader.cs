using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ContentProcessors
{
    /// <summary>
    /// XNA Framework "deserializer". Builds MeshData objects from data compiled into an XNB,
    /// reading the values in the same order as ModelVertexDataWriter wrote them.
    /// 
    /// MUST derive from type ContentTypeReader&lt;<i>T</i>&gt;, where &lt;<i>T</i>&gt; equals the class written by the ContentTypeWriter&lt;<i>W</i>&gt;
    /// written to deserialize into your XNA app.
    /// </summary>
    public class ModelVertexDataReader : ContentTypeReader<MeshData>
    {
        /// <summary>
        /// existingInstance is ignored; a new MeshData is always built. Reads must mirror
        /// ModelVertexDataWriter.Write field for field.
        /// </summary>
        protected override MeshData Read(Microsoft.Xna.Framework.Content.ContentReader input, MeshData existingInstance)
        {
            // Each array is preceded by its Int32 length. A count of zero yields an empty array,
            // not null.
            int numVertices = input.ReadInt32();
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[numVertices];
            for (int i = 0; i < numVertices; i++)
            {
                // Position, Normal then TextureCoordinate: the same order the writer used.
                vertices[i].Position = input.ReadVector3();
                vertices[i].Normal = input.ReadVector3();
                vertices[i].TextureCoordinate = input.ReadVector2();
            }

            int numIndices = input.ReadInt32();
            int[] indices = new int[numIndices];
            for (int i = 0; i < numIndices; i++)
            {
                indices[i] = input.ReadInt32();
            }

            // One normal per triangle, so this count is the index count divided by three as the
            // processor built it.
            int numFaceNormals = input.ReadInt32();
            Vector3[] faceNormals = new Vector3[numFaceNormals];
            for (int i = 0; i < numFaceNormals; i++)
            {
                faceNormals[i] = input.ReadVector3();
            }

            return new MeshData(vertices, indices, faceNormals);
        }
    }

}

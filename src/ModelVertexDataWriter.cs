using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace ContentProcessors
{
    /// <summary>
    /// XNA Framework "serializer". Determines how to serialize into an XNB what
    /// the MeshData object has been processed into.
    /// </summary>
    [ContentTypeWriter]
    public class ModelVertexDataWriter : ContentTypeWriter<MeshData>
    {
        /// <summary>
        /// Writes each array as an Int32 count followed by its elements. The order (vertices,
        /// indices, face normals) and per-vertex field order must match ModelVertexDataReader.Read
        /// exactly, or every later value is misread.
        /// </summary>
        protected override void Write(ContentWriter output, MeshData value)
        {
            //Vertices
            output.Write(value.Vertices.Length);
            // Only position, normal and texture coordinate are written; any other vertex field is
            // dropped here.
            for (int i=0; i< value.Vertices.Length; i++)
            {
                output.Write(value.Vertices[i].Position);
                output.Write(value.Vertices[i].Normal);
                output.Write(value.Vertices[i].TextureCoordinate);
            }					

            //Indices
            output.Write(value.Indices.Length);
            for (int i = 0; i < value.Indices.Length; i++)
            {
                output.Write(value.Indices[i]);
            }

            //Face-level normals
            output.Write(value.FaceNormals.Length);
            for (int i = 0; i < value.FaceNormals.Length; i++)
            {
                output.Write(value.FaceNormals[i]);
            }
        }

        /// <summary>
        /// Tells the pipeline which runtime type this content loads as, so MeshData must live in an
        /// assembly the game references.
        /// </summary>
        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            //Returns the assembly-qualified name of MeshData.
            return typeof(MeshData).AssemblyQualifiedName;
        }

        /// <summary>
        /// This string must match the reader's namespace, class name and assembly name; renaming
        /// any of them breaks loading at run time.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            //Formally identifies the assembly-qualified location of the reader class
            return "ContentProcessors.ModelVertexDataReader, ContentProcessors, Version=1.0.0.0, Culture=neutral";
        }
    }
}

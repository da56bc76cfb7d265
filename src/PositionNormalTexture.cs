/*
 * Runs the standard model processing first, then, for every mesh, decodes its compiled vertex
 * buffer back into position, normal and texture-coordinate vertices, copies its index buffer, and
 * computes one unit normal per triangle. The three arrays are stored together as a MeshData on the
 * mesh's Tag, the type written by ModelVertexDataWriter and read back by ModelVertexDataReader.
 * The byte layout of the whole vertex buffer comes from the first mesh part's declaration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace ContentProcessors
{
    /// <summary>
    /// Processes a model and attaches a MeshData object to the Tag of each of its meshes
    /// </summary>
    [ContentProcessor(DisplayName = "PositionNormalTexture Mesh Processor")]
    public class PositionNormalTexture : ModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            // base.Process must run first, because it builds the meshes whose compiled vertex and
            // index buffers are decoded below.
            ModelContent model = base.Process(input, context);

            foreach (ModelMeshContent mesh in model.Meshes)
            {
                // The vertex data is raw bytes, so wrapping it in a stream lets each element be
                // read at its own byte offset.
                MemoryStream stream = new MemoryStream(mesh.VertexBuffer.VertexData);
                BinaryReader reader = new BinaryReader(stream);
                // The whole buffer is decoded with this one layout, taken from part 0 only.
                VertexElement[] elements = mesh.MeshParts[0].GetVertexDeclaration();

                // Stride is the byte size of one vertex in stream 0: for a 12-byte position, a
                // 12-byte normal and an 8-byte texture coordinate it is 32, so a 3200-byte buffer
                // gives 100 vertices.
                int stride = VertexDeclaration.GetVertexStrideSize(elements, 0);
                int numVertices = mesh.VertexBuffer.VertexData.Length / stride;
                VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[numVertices];
                
                for (int v = 0; v < numVertices; v++)
                {
                    // Each element is read from its own offset in the vertex, so an element usage
                    // not handled below is passed over.
                    foreach (VertexElement element in elements)
                    {
                        // With a stride of 32, the normal at offset 12 of vertex 2 is read from
                        // byte 2 * 32 + 12 = 76.
                        stream.Position = v * stride + element.Offset;
                        switch (element.VertexElementUsage)
                        {
                            case VertexElementUsage.Position:
                                vertices[v].Position.X = reader.ReadSingle();
                                vertices[v].Position.Y = reader.ReadSingle();
                                vertices[v].Position.Z = reader.ReadSingle();
                                break;

                            case VertexElementUsage.Normal:
                                vertices[v].Normal.X = reader.ReadSingle();
                                vertices[v].Normal.Y = reader.ReadSingle();
                                vertices[v].Normal.Z = reader.ReadSingle();
                                break;

                            case VertexElementUsage.TextureCoordinate:
                                // Only the first texture channel is kept; other channels are
                                // passed over.
                                if (element.UsageIndex != 0)
                                    break;
                                vertices[v].TextureCoordinate.X = reader.ReadSingle();
                                vertices[v].TextureCoordinate.Y = reader.ReadSingle();
                                break;

                            // Point-size data is read and discarded.
                            case VertexElementUsage.PointSize:
                                System.Console.WriteLine(element.VertexElementFormat.ToString());

                                switch (element.VertexElementFormat)
                                {
                                    case VertexElementFormat.Color:
                                        reader.ReadUInt32();
                                        break;

                                    case VertexElementFormat.Vector3:
                                        reader.ReadSingle();
                                        reader.ReadSingle();
                                        reader.ReadSingle();
                                        break;

                                    case VertexElementFormat.Vector2:
                                        reader.ReadSingle();
                                        reader.ReadSingle();
                                        break;

                                }
                                break;
                        }
                    }
                }
                // Closing the reader also closes the memory stream beneath it.
                reader.Close();

                int[] indices = new int[mesh.IndexBuffer.Count];
                // The indices are kept unchanged, so the stored vertices must stay in buffer order
                // for them to match.
                mesh.IndexBuffer.CopyTo(indices, 0);

                // The index buffer is treated as a triangle list, so 36 indices give 12 faces,
                // with j counting faces while i steps three indices at a time.
                Vector3[] faceNormals = new Vector3[mesh.IndexBuffer.Count / 3];
                for (int i = 0, j = 0; i < mesh.IndexBuffer.Count; i += 3, j++)
                {
                    // Corners are looked up through the index buffer, so each face normal follows
                    // the same triangles the stored indices describe.
                    Vector3 p0 = vertices[mesh.IndexBuffer[i]].Position;
                    Vector3 p1 = vertices[mesh.IndexBuffer[i + 1]].Position;
                    Vector3 p2 = vertices[mesh.IndexBuffer[i + 2]].Position;

                    // Crossing (p2 - p0) with (p1 - p0) sets the normal's side by winding order;
                    // swapping operands flips every face normal. A degenerate triangle gives a
                    // zero vector, which is kept as its normal since it cannot be normalized.
                    Vector3 a = p2 - p0;
                    Vector3 b = p1 - p0;
                    Vector3 c = Vector3.Cross(a, b);
                    if (c != Vector3.Zero)
                        c.Normalize();

                    faceNormals[j] = c;
                }

                // The Tag carries the arrays into the compiled model, where ModelVertexDataWriter
                // writes them as vertices, then indices, then face normals.
                mesh.Tag = new MeshData(vertices, indices, faceNormals);
            }

            return (model);
        }
    }
}

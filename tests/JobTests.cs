/*
 * Builds small meshes from one fixed triangle, runs them through the PositionNormalTexture
 * processor and checks the MeshData left in each mesh's Tag, then round-trips a MeshData through
 * ContentWriter and ContentReader with ModelVertexDataWriter. The pipeline helpers here set
 * channel order and usage, which the processor's packing and element lookup depend on.
 */
using System;
using System.IO;
using ContentProcessors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ContentProcessors.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Expected vertices for every test; the per-vertex normals differ from each other, so a
        /// face normal matching none of them must come from positions.
        /// </summary>
        private static readonly VertexPositionNormalTexture[] Triangle =
        {
            new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector2(0, 0)),
            new VertexPositionNormalTexture(new Vector3(0, 2, 0), new Vector3(0, 1, 0), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(2, 0, 0), new Vector3(1, 0, 0), new Vector2(1, 0)),
        };

        /// <summary>
        /// A mesh with a position, a normal and a first texture coordinate channel, in that order.
        /// </summary>
        private static MeshContent Mesh(params int[] indices)
        {
            MeshContent mesh = new MeshContent();
            mesh.Indices.AddRange(indices);
            // Array.ConvertAll yields Vector3[] and Vector2[] arrays, which is what the packer's
            // type switch maps to Vector3 and Vector2 formats.
            mesh.Channels.Add(Channel(VertexElementUsage.Position, 0, Array.ConvertAll(Triangle, v => v.Position)));
            mesh.Channels.Add(Channel(VertexElementUsage.Normal, 0, Array.ConvertAll(Triangle, v => v.Normal)));
            mesh.Channels.Add(Channel(VertexElementUsage.TextureCoordinate, 0, Array.ConvertAll(Triangle, v => v.TextureCoordinate)));
            return mesh;
        }

        private static VertexChannel Channel(VertexElementUsage usage, byte usageIndex, Array values)
        {
            return new VertexChannel { Usage = usage, UsageIndex = usageIndex, Values = values };
        }

        [Fact]
        public void ProcessGivesEveryMeshItsVerticesIndicesAndWindingFaceNormals()
        {
            // The second mesh sits one level down, so the test also covers recursion; it expects
            // the top-level mesh at index 0.
            NodeContent scene = new NodeContent { Children = { Mesh(0, 1, 2), new NodeContent { Children = { Mesh(0, 2, 1) } } } };

            ModelContent model = new PositionNormalTexture().Process(scene, new ContentProcessorContext());

            Assert.Equal(2, model.Meshes.Count);
            MeshData clockwise = (MeshData)model.Meshes[0].Tag;
            MeshData counterClockwise = (MeshData)model.Meshes[1].Tag;
            Assert.Equal(Triangle, clockwise.Vertices);
            Assert.Equal(Triangle, counterClockwise.Vertices);
            Assert.Equal(new[] { 0, 1, 2 }, clockwise.Indices);
            Assert.Equal(new[] { 0, 2, 1 }, counterClockwise.Indices);
            // Edges (0,2,0) and (2,0,0) lie in the z=0 plane; swapping indices 1 and 2 reverses
            // winding, so the unit face normal flips from (0,0,1) to (0,0,-1).
            Assert.Equal(new[] { new Vector3(0, 0, 1) }, clockwise.FaceNormals);
            Assert.Equal(new[] { new Vector3(0, 0, -1) }, counterClockwise.FaceNormals);
        }

        [Fact]
        public void ProcessPassesOverElementsThatItDoesNotRead()
        {
            MeshContent mesh = Mesh(0, 1, 2);
            // Inserting at 2 shifts the texture coordinate: offsets become position 0, normal 12,
            // colour 24, first coordinate 28, second coordinate 36, point size 44, for a stride of
            // 48, so reading must follow each element's usage and offset.
            mesh.Channels.Insert(2, Channel(VertexElementUsage.Color, 0, new uint[] { 0xFF0000FF, 0xFF00FF00, 0xFFFF0000 }));
            mesh.Channels.Add(Channel(VertexElementUsage.TextureCoordinate, 1, new[] { new Vector2(5, 6), new Vector2(7, 8), new Vector2(9, 9) }));
            mesh.Channels.Add(Channel(VertexElementUsage.PointSize, 0, new[] { 3f, 4f, 5f }));

            ModelContent model = new PositionNormalTexture().Process(mesh, new ContentProcessorContext());

            Assert.Equal(Triangle, ((MeshData)model.Meshes[0].Tag).Vertices);
        }

        [Fact]
        public void CompiledMeshDataLoadsBackThroughTheReaderItNames()
        {
            MeshData data = new MeshData(Triangle, new[] { 0, 1, 2 }, new[] { new Vector3(0, 0, 1) });
            ModelVertexDataWriter writer = new ModelVertexDataWriter();
            MemoryStream stream = new MemoryStream();

            new ContentWriter(stream).WriteObject(data, writer);
            // Rewinds so the reader starts at the stored reader name.
            stream.Position = 0;
            MeshData loaded = new ContentReader(stream).ReadObject<MeshData>();

            Assert.Equal(data.Vertices, loaded.Vertices);
            Assert.Equal(data.Indices, loaded.Indices);
            Assert.Equal(data.FaceNormals, loaded.FaceNormals);
            // Checks that the runtime type name resolves to MeshData.
            Assert.Equal(typeof(MeshData), Type.GetType(writer.GetRuntimeType(TargetPlatform.Windows)));
        }
    }
}

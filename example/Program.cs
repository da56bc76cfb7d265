// The start: does the XNA host's part and no more. Builds a scene with a quad, runs the
// PositionNormalTexture processor, compiles each mesh's MeshData through ModelVertexDataWriter
// into an .xnb file, loads it back through the reader that the file names and prints it.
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

Vector3 front = new Vector3(0, 0, 1);
MeshContent quad = new MeshContent { Indices = { 0, 1, 2, 0, 2, 3 } };
quad.Channels.Add(new VertexChannel
{
    Usage = VertexElementUsage.Position,
    Values = new[] { new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0), new Vector3(-1, -1, 0) },
});
quad.Channels.Add(new VertexChannel { Usage = VertexElementUsage.Normal, Values = new[] { front, front, front, front } });
quad.Channels.Add(new VertexChannel
{
    Usage = VertexElementUsage.TextureCoordinate,
    Values = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) },
});
NodeContent scene = new NodeContent { Children = { quad } };

ModelContent model = new PositionNormalTexture().Process(scene, new ContentProcessorContext());
for (int m = 0; m < model.Meshes.Count; m++)
{
    string path = Path.Combine(AppContext.BaseDirectory, "mesh" + m + ".xnb");
    using (ContentWriter output = new ContentWriter(File.Create(path)))
    {
        output.WriteObject((MeshData)model.Meshes[m].Tag, new ModelVertexDataWriter());
    }

    MeshData loaded;
    using (ContentReader input = new ContentReader(File.OpenRead(path)))
    {
        loaded = input.ReadObject<MeshData>();
    }

    Console.WriteLine("Mesh " + m + " loaded back from " + path);
    foreach (VertexPositionNormalTexture vertex in loaded.Vertices)
    {
        Console.WriteLine("  vertex " + vertex.Position + " normal " + vertex.Normal + " uv " + vertex.TextureCoordinate);
    }
    Console.WriteLine("  indices " + string.Join(", ", loaded.Indices));
    foreach (Vector3 normal in loaded.FaceNormals)
    {
        Console.WriteLine("  face normal " + normal);
    }
}

// Stand-in for the XNA content pipeline, not the real library: the types that ContentProcessors
// calls, a scene of nodes and meshes that hands the processor its input, and a content writer
// that stores the runtime reader's name and then what the type writer writes.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    public enum TargetPlatform
    {
        Windows,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ContentProcessorAttribute : Attribute
    {
        public string DisplayName { get; set; }
    }

    public class ContentProcessorContext
    {
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Graphics
{
    public class NodeContent
    {
        public List<NodeContent> Children = new List<NodeContent>();
    }

    /// <summary>
    /// A node that holds a mesh: a triangle list of indices, and the vertex channels in the order
    /// that they are packed into each vertex.
    /// </summary>
    public class MeshContent : NodeContent
    {
        public List<int> Indices = new List<int>();
        public List<VertexChannel> Channels = new List<VertexChannel>();
    }

    /// <summary>
    /// One value a vertex: Values is a Vector3[], a Vector2[], a float[] or, for a packed colour,
    /// a uint[].
    /// </summary>
    public class VertexChannel
    {
        public VertexElementUsage Usage;
        public byte UsageIndex;
        public Array Values;
    }

    public class VertexBufferContent
    {
        public byte[] VertexData;
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Processors
{
    public class ModelContent
    {
        public List<ModelMeshContent> Meshes = new List<ModelMeshContent>();
    }

    public class ModelMeshContent
    {
        public VertexBufferContent VertexBuffer;
        public List<int> IndexBuffer;
        public List<ModelMeshPartContent> MeshParts = new List<ModelMeshPartContent>();
        public object Tag;
    }

    public class ModelMeshPartContent
    {
        private readonly VertexElement[] elements;

        public ModelMeshPartContent(VertexElement[] elements)
        {
            this.elements = elements;
        }

        public VertexElement[] GetVertexDeclaration()
        {
            return elements;
        }
    }

    public class ModelProcessor
    {
        /// <summary>
        /// Walks the node and its children and turns each mesh into a ModelMeshContent.
        /// </summary>
        public virtual ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            ModelContent model = new ModelContent();
            AddMeshes(input, model);
            return model;
        }

        private static void AddMeshes(NodeContent node, ModelContent model)
        {
            if (node is MeshContent mesh)
                model.Meshes.Add(Pack(mesh));
            foreach (NodeContent child in node.Children)
                AddMeshes(child, model);
        }

        /// <summary>
        /// Packs the channels interleaved, in their order, into one vertex buffer with one mesh part.
        /// </summary>
        private static ModelMeshContent Pack(MeshContent mesh)
        {
            VertexElement[] elements = new VertexElement[mesh.Channels.Count];
            int offset = 0;
            for (int c = 0; c < elements.Length; c++)
            {
                VertexChannel channel = mesh.Channels[c];
                elements[c].Offset = (short)offset;
                elements[c].VertexElementFormat = channel.Values switch
                {
                    Vector3[] => VertexElementFormat.Vector3,
                    Vector2[] => VertexElementFormat.Vector2,
                    float[] => VertexElementFormat.Single,
                    _ => VertexElementFormat.Color,
                };
                elements[c].VertexElementUsage = channel.Usage;
                elements[c].UsageIndex = channel.UsageIndex;
                offset += VertexDeclaration.SizeOf(elements[c].VertexElementFormat);
            }

            MemoryStream stream = new MemoryStream();
            ContentWriter writer = new ContentWriter(stream);
            for (int v = 0; v < mesh.Channels[0].Values.Length; v++)
            {
                foreach (VertexChannel channel in mesh.Channels)
                {
                    switch (channel.Values.GetValue(v))
                    {
                        case Vector3 value: writer.Write(value); break;
                        case Vector2 value: writer.Write(value); break;
                        case float value: writer.Write(value); break;
                        case uint value: writer.Write(value); break;
                    }
                }
            }

            ModelMeshContent result = new ModelMeshContent();
            result.VertexBuffer = new VertexBufferContent { VertexData = stream.ToArray() };
            result.IndexBuffer = new List<int>(mesh.Indices);
            result.MeshParts.Add(new ModelMeshPartContent(elements));
            return result;
        }
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentTypeWriterAttribute : Attribute
    {
    }

    public class ContentWriter : BinaryWriter
    {
        public ContentWriter(Stream output) : base(output)
        {
        }

        public void Write(Vector2 value)
        {
            Write(value.X);
            Write(value.Y);
        }

        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        /// <summary>
        /// Stores the name of the reader that loads the value at run time, then what the type
        /// writer writes of it.
        /// </summary>
        public void WriteObject<T>(T value, ContentTypeWriter<T> typeWriter)
        {
            Write(typeWriter.GetRuntimeReader(TargetPlatform.Windows));
            typeWriter.Write(this, value);
        }
    }

    public abstract class ContentTypeWriter<T>
    {
        protected internal abstract void Write(ContentWriter output, T value);

        public abstract string GetRuntimeType(TargetPlatform targetPlatform);

        public abstract string GetRuntimeReader(TargetPlatform targetPlatform);
    }
}

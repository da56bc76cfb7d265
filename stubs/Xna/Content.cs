// Stand-in for the XNA Framework's content loading, not the real library: of compiled content it
// reads only what the stand-in ContentWriter stores, the reader's name and then the value.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentReader : BinaryReader
    {
        public ContentReader(Stream input) : base(input)
        {
        }

        public Vector2 ReadVector2()
        {
            return new Vector2(ReadSingle(), ReadSingle());
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        /// <summary>
        /// Creates the reader that the content names, as the game's content manager does, and
        /// returns what it reads.
        /// </summary>
        public T ReadObject<T>()
        {
            Type readerType = Type.GetType(ReadString(), true);
            ContentTypeReader<T> reader = (ContentTypeReader<T>)Activator.CreateInstance(readerType);
            return reader.Read(this, default(T));
        }
    }

    public abstract class ContentTypeReader<T>
    {
        protected internal abstract T Read(ContentReader input, T existingInstance);
    }
}

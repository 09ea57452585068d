using System;
using System.IO;

namespace TriLibCore.Fbx.Binary
{
    /// <summary>
    /// Defines a delayed property reader. Used to defer parsing property lists until the data is used.
    /// </summary>
    public class FBXLazyPropertyReader
    {
        /// <summary>
        /// The reader is shared, so each read moves its stream position.
        /// </summary>
        private readonly FBXBinaryReader _fbxBinaryReader;
        private readonly Func<char, object> _callback;
        private readonly long _position;
        private readonly char _parameter;

        /// <summary>
        /// Creates a new FBXLazyPropertyReader instance.
        /// </summary>
        /// <param name="fbxBinaryReader">The FBXBinaryReader used to read the properties.</param>
        /// <param name="callback">The callback that should be called.</param>
        /// <param name="parameter">The parameter that should be passed to the read callback.</param>
        public FBXLazyPropertyReader(FBXBinaryReader fbxBinaryReader, Func<char, object> callback, char parameter) {
            _fbxBinaryReader = fbxBinaryReader;
            _callback = callback;
            // Records where the property data begins; the reader is expected to be positioned
            // there when this object is built.
            _position = fbxBinaryReader.BaseStream.Position;
            _parameter = parameter;
        }

        /// <summary>
        /// Moves the stream back to the recorded offset before reading, so this can run after other
        /// reads; the stream must still be open and seekable.
        /// </summary>
        private object Read()
        {
            _fbxBinaryReader.BaseStream.Seek(_position, SeekOrigin.Begin);
            return _callback.Invoke(_parameter);
        }

        /// <summary>
        /// Reads the next value and casts it into an object array.
        /// </summary>
        /// <returns>The object array.</returns>
        public object[] AsArray() => (object[])Read();

        /// <summary>
        /// Reads the next value and casts it into a byte array.
        /// </summary>
        /// <returns>The byte array.</returns>
        public byte[] AsByteArray() => (byte[])Read();
    }
}

using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using TriLibCore.Fbx.ASCII;

namespace TriLibCore.Fbx.Binary
{
    /// <summary>
    /// Reads a binary FBX 7.x file into the processor's node table, in the shape the ASCII visitors
    /// give it: children before their parent, chained through NextNodeIndex. Arrays and raw data are
    /// left in the stream, each behind an FBXLazyPropertyReader.
    /// </summary>
    public class FBXBinaryReader : BinaryReader
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("Kaydara FBX Binary  \0");

        private readonly FBXProcessor _processor;

        /// <summary>
        /// The file version; record fields are 64-bit from 7500 on, 32-bit before.
        /// </summary>
        private int _version;

        public FBXBinaryReader(FBXProcessor processor, Stream stream) : base(stream)
        {
            _processor = processor;
        }

        /// <summary>
        /// Reads the header and the version.
        /// </summary>
        /// <returns>False when the stream is not a binary FBX file.</returns>
        public bool ReadHeader()
        {
            var magic = ReadBytes(Magic.Length);
            if (!System.Linq.Enumerable.SequenceEqual(magic, Magic))
            {
                return false;
            }
            ReadUInt16();
            _version = ReadInt32();
            return true;
        }

        /// <summary>
        /// Reads the top-level records and adds the root, "FBXRoot", last.
        /// </summary>
        public void ReadDocument()
        {
            var result = ReadNodeList(BaseStream.Length);
            _processor.AddNode(new FBXNode(_processor, "FBXRoot", default, result.NodesCount) { FirstNodeIndex = result.NodeIndex });
        }

        /// <summary>
        /// Reads records up to the null record that ends the list, or up to the end offset.
        /// </summary>
        /// <returns>The first record's node index and the record count.</returns>
        private FBXNodeResult ReadNodeList(long endOffset)
        {
            var firstIndex = -1;
            var lastIndex = -1;
            var count = 0;
            while (BaseStream.Position < endOffset)
            {
                var index = ReadNode();
                if (index < 0)
                {
                    break;
                }
                if (firstIndex < 0)
                {
                    firstIndex = index;
                }
                if (lastIndex >= 0)
                {
                    var previous = _processor.Nodes[lastIndex];
                    previous.NextNodeIndex = index;
                    _processor.Nodes[lastIndex] = previous;
                }
                lastIndex = index;
                count++;
            }
            return new FBXNodeResult(firstIndex, count);
        }

        /// <summary>
        /// Reads one record with its children.
        /// </summary>
        /// <returns>The node index, or -1 for a null record.</returns>
        private int ReadNode()
        {
            var endOffset = ReadOffset();
            var propertiesCount = ReadOffset();
            ReadOffset();
            var name = Encoding.UTF8.GetString(ReadBytes(ReadByte()));
            if (endOffset == 0)
            {
                return -1;
            }
            var values = new object[propertiesCount];
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = ReadProperty();
            }
            var children = ReadNodeList(endOffset);
            BaseStream.Seek(endOffset, SeekOrigin.Begin);
            var node = new FBXNode(_processor, name, new FBXProperties(values), children.NodesCount) { FirstNodeIndex = children.NodeIndex };
            return _processor.AddNode(node);
        }

        private long ReadOffset()
        {
            return _version >= 7500 ? (long)ReadUInt64() : ReadUInt32();
        }

        private object ReadProperty()
        {
            var type = (char)ReadByte();
            switch (type)
            {
                case 'Y':
                    return ReadInt16();
                case 'C':
                    return ReadByte() != 0;
                case 'I':
                    return ReadInt32();
                case 'F':
                    return ReadSingle();
                case 'D':
                    return ReadDouble();
                case 'L':
                    return ReadInt64();
                case 'S':
                    return Encoding.UTF8.GetString(ReadBytes(ReadInt32()));
                case 'R':
                {
                    var lazyPropertyReader = new FBXLazyPropertyReader(this, ReadLazyProperty, type);
                    BaseStream.Seek(ReadUInt32(), SeekOrigin.Current);
                    return lazyPropertyReader;
                }
                case 'f':
                case 'd':
                case 'l':
                case 'i':
                case 'b':
                {
                    var lazyPropertyReader = new FBXLazyPropertyReader(this, ReadLazyProperty, type);
                    ReadUInt32();
                    ReadUInt32();
                    BaseStream.Seek(ReadUInt32(), SeekOrigin.Current);
                    return lazyPropertyReader;
                }
                default:
                    throw new InvalidDataException($"Unknown FBX property type: {type}");
            }
        }

        /// <summary>
        /// Reads, from the current position, raw data as a byte array or an array as an object array,
        /// inflating a compressed one.
        /// </summary>
        private object ReadLazyProperty(char type)
        {
            if (type == 'R')
            {
                return ReadBytes(ReadInt32());
            }
            var length = ReadInt32();
            var encoding = ReadInt32();
            var data = ReadBytes(ReadInt32());
            Stream dataStream = new MemoryStream(data);
            if (encoding == 1)
            {
                dataStream = new InflaterInputStream(dataStream);
            }
            using (var reader = new BinaryReader(dataStream))
            {
                var values = new object[length];
                for (var i = 0; i < length; i++)
                {
                    switch (type)
                    {
                        case 'f':
                            values[i] = reader.ReadSingle();
                            break;
                        case 'd':
                            values[i] = reader.ReadDouble();
                            break;
                        case 'l':
                            values[i] = reader.ReadInt64();
                            break;
                        case 'i':
                            values[i] = reader.ReadInt32();
                            break;
                        default:
                            values[i] = reader.ReadByte() != 0;
                            break;
                    }
                }
                return values;
            }
        }
    }
}

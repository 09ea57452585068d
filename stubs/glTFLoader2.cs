// Stand-in for the glTF 2.0 loading library that the glTF reader names (not served by any registry
// here): the schema classes with the members the reader calls, and a loader for .gltf JSON and .glb
// containers. JSON goes through Newtonsoft.Json.
namespace glTFLoader2
{
    public static class Interface
    {
        private const uint GlbMagic = 0x46546C67;
        private const uint JsonChunk = 0x4E4F534A;
        private const uint BinChunk = 0x004E4942;

        /// <summary>
        /// Reads a .gltf's JSON, or a .glb's JSON chunk, from the stream's current position, and
        /// leaves the stream open.
        /// </summary>
        public static Schema.Gltf LoadModel(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream, System.Text.Encoding.UTF8, true);
            var start = stream.Position;
            string json;
            if (stream.Length - start >= 12 && reader.ReadUInt32() == GlbMagic)
            {
                json = System.Text.Encoding.UTF8.GetString(ReadChunk(reader, JsonChunk));
            }
            else
            {
                stream.Position = start;
                json = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, true).ReadToEnd();
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Gltf>(json);
        }

        /// <summary>
        /// Returns the data of buffer bufferIndex: a data: URI is decoded, anything else (a file name,
        /// or null for a .glb's own BIN chunk) is handed to the solver.
        /// </summary>
        public static byte[] LoadBinaryBuffer(Schema.Gltf gltf, int bufferIndex, System.Func<string, byte[]> externalReferenceSolver)
        {
            var uri = gltf.Buffers[bufferIndex].Uri;
            if (uri != null && uri.StartsWith("data:"))
            {
                return System.Convert.FromBase64String(uri.Substring(uri.IndexOf(',') + 1));
            }
            return externalReferenceSolver(uri);
        }

        /// <summary>
        /// Returns the BIN chunk of the .glb at the stream's current position.
        /// </summary>
        public static byte[] LoadBinaryBuffer(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream, System.Text.Encoding.UTF8, true);
            if (reader.ReadUInt32() != GlbMagic)
            {
                throw new System.IO.InvalidDataException("Not a binary glTF file.");
            }
            return ReadChunk(reader, BinChunk);
        }

        /// <summary>
        /// Skips the rest of the header and the chunks before the first chunk of the given type.
        /// </summary>
        private static byte[] ReadChunk(System.IO.BinaryReader reader, uint chunkType)
        {
            reader.ReadUInt32();
            var end = reader.BaseStream.Position - 8 + reader.ReadUInt32();
            while (reader.BaseStream.Position + 8 <= end)
            {
                var length = reader.ReadInt32();
                var type = reader.ReadUInt32();
                if (type == chunkType)
                {
                    return reader.ReadBytes(length);
                }
                reader.BaseStream.Seek(length, System.IO.SeekOrigin.Current);
            }
            throw new System.IO.InvalidDataException("Binary glTF file has no chunk of type " + chunkType.ToString("X8") + ".");
        }
    }
}

namespace glTFLoader2.Schema
{
    public class Gltf
    {
        public Accessor[] Accessors { get; set; }
        public Animation[] Animations { get; set; }
        public Buffer[] Buffers { get; set; }
        public BufferView[] BufferViews { get; set; }
        public Image[] Images { get; set; }
        public Material[] Materials { get; set; }
        public Mesh[] Meshes { get; set; }
        public Node[] Nodes { get; set; }
        public Sampler[] Samplers { get; set; }
        public Scene[] Scenes { get; set; }
        public Skin[] Skins { get; set; }
        public Texture[] Textures { get; set; }
    }

    public class Accessor
    {
        public enum ComponentTypeEnum
        {
            BYTE = 5120,
            UNSIGNED_BYTE = 5121,
            SHORT = 5122,
            UNSIGNED_SHORT = 5123,
            UNSIGNED_INT = 5125,
            FLOAT = 5126
        }

        public enum TypeEnum
        {
            SCALAR,
            VEC2,
            VEC3,
            VEC4,
            MAT2,
            MAT3,
            MAT4
        }

        public int? BufferView { get; set; }
        public int ByteOffset { get; set; }
        public ComponentTypeEnum ComponentType { get; set; }
        public int Count { get; set; }
        public TypeEnum Type { get; set; }
        public float[] Max { get; set; }
        public float[] Min { get; set; }

        public bool ShouldSerializeMax() => Max != null;
        public bool ShouldSerializeMin() => Min != null;
    }

    public class Animation
    {
        public string Name { get; set; }
        public AnimationChannel[] Channels { get; set; }
        public AnimationSampler[] Samplers { get; set; }
    }

    public class AnimationChannel
    {
        public int Sampler { get; set; }
        public AnimationChannelTarget Target { get; set; }
    }

    public class AnimationChannelTarget
    {
        public enum PathEnum
        {
            translation,
            rotation,
            scale,
            weights
        }

        public int? Node { get; set; }
        public PathEnum Path { get; set; }
    }

    public class AnimationSampler
    {
        public enum InterpolationEnum
        {
            LINEAR,
            STEP,
            CUBICSPLINE
        }

        public int Input { get; set; }
        public InterpolationEnum Interpolation { get; set; } = InterpolationEnum.LINEAR;
        public int Output { get; set; }
    }

    public class Buffer
    {
        public string Uri { get; set; }
    }

    public class BufferView
    {
        public int Buffer { get; set; }
        public int ByteOffset { get; set; }
        public int ByteLength { get; set; }
        public int? ByteStride { get; set; }
    }

    public class Image
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        public int? BufferView { get; set; }
    }

    public class TextureInfo
    {
        public int Index { get; set; }
    }

    public class MaterialPbrMetallicRoughness
    {
        public float[] BaseColorFactor { get; set; } = { 1f, 1f, 1f, 1f };
        public TextureInfo BaseColorTexture { get; set; }
        public float MetallicFactor { get; set; } = 1f;
        public float RoughnessFactor { get; set; } = 1f;
        public TextureInfo MetallicRoughnessTexture { get; set; }
    }

    public class Material
    {
        public enum AlphaModeEnum
        {
            OPAQUE,
            MASK,
            BLEND
        }

        public string Name { get; set; }
        public MaterialPbrMetallicRoughness PbrMetallicRoughness { get; set; }
        public TextureInfo NormalTexture { get; set; }
        public TextureInfo OcclusionTexture { get; set; }
        public TextureInfo EmissiveTexture { get; set; }
        public float[] EmissiveFactor { get; set; } = { 0f, 0f, 0f };
        public AlphaModeEnum AlphaMode { get; set; } = AlphaModeEnum.OPAQUE;
        public float AlphaCutoff { get; set; } = 0.5f;
        public bool DoubleSided { get; set; }
    }

    public class Mesh
    {
        public string Name { get; set; }
        public MeshPrimitive[] Primitives { get; set; }
    }

    public class MeshPrimitive
    {
        public enum ModeEnum
        {
            POINTS = 0,
            LINES = 1,
            LINE_LOOP = 2,
            LINE_STRIP = 3,
            TRIANGLES = 4,
            TRIANGLE_STRIP = 5,
            TRIANGLE_FAN = 6
        }

        public System.Collections.Generic.Dictionary<string, int> Attributes { get; set; }
        public int? Indices { get; set; }
        public int? Material { get; set; }
        public ModeEnum Mode { get; set; } = ModeEnum.TRIANGLES;
    }

    public class Node
    {
        private static readonly float[] IdentityMatrix = { 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f };

        public string Name { get; set; }
        public int[] Children { get; set; }
        public int? Mesh { get; set; }
        public int? Skin { get; set; }
        public float[] Matrix { get; set; } = (float[])IdentityMatrix.Clone();
        public float[] Rotation { get; set; } = { 0f, 0f, 0f, 1f };
        public float[] Scale { get; set; } = { 1f, 1f, 1f };
        public float[] Translation { get; set; } = { 0f, 0f, 0f };

        /// <summary>
        /// True when the node is given by a matrix other than the identity.
        /// </summary>
        public bool ShouldSerializeMatrix() => !System.Linq.Enumerable.SequenceEqual(Matrix, IdentityMatrix);
    }

    public class Sampler
    {
        public enum WrapSEnum
        {
            CLAMP_TO_EDGE = 33071,
            MIRRORED_REPEAT = 33648,
            REPEAT = 10497
        }

        public WrapSEnum WrapS { get; set; } = WrapSEnum.REPEAT;
        public WrapSEnum WrapT { get; set; } = WrapSEnum.REPEAT;
    }

    public class Scene
    {
        public string Name { get; set; }
        public int[] Nodes { get; set; }
    }

    public class Skin
    {
        public int? InverseBindMatrices { get; set; }
        public int[] Joints { get; set; }
    }

    public class Texture
    {
        public string Name { get; set; }
        public int? Sampler { get; set; }
        public int? Source { get; set; }
    }
}

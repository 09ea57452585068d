using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A texture: its image file's bytes and how it wraps.
    /// </summary>
    public interface ITexture : IObject
    {
        byte[] Data { get; set; }
        TextureWrapMode WrapModeU { get; set; }
        TextureWrapMode WrapModeV { get; set; }
    }
}

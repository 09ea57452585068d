/*
 * Holds a glTF texture's name, its encoded image bytes and its U and V wrap modes.
 */
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Gltf
{
	public class GltfTexture : ITexture
	{
		public string Name { get; set; }
		public byte[] Data { get; set; }
		public TextureWrapMode WrapModeU { get; set; }
		public TextureWrapMode WrapModeV { get; set; }
	}
}

/*
 * Turns glTF materials and textures from the parsed document into reader objects. ConvertMaterial
 * copies the PBR factors, alpha settings and double-sidedness into named properties. It hands each
 * texture reference it finds to ConvertTexture with the material and a property name.
 * ConvertTexture(int) takes its bytes from a buffer view, a base64 data URI or
 * ExternalReferenceSolver, and its wrap modes from its sampler. Both index into the _gltf lists,
 * and the buffer-view path reads _buffersData, so those must be loaded first.
 */
namespace TriLibCore.Gltf {
    public partial class GltfReader {
        private GltfMaterial ConvertMaterial(int materialIndex) {
            var gltfMaterial = this._gltf.Materials[materialIndex];

            var material = new GltfMaterial {
                Name = gltfMaterial.Name
            };

            var pbrMetallicRoughness = gltfMaterial.PbrMetallicRoughness;

            // Without a PBR block the material gets no baseColorFactor, metallicFactor or
            // roughnessFactor keys at all.
            if (pbrMetallicRoughness != null) {
                material.AddProperty("baseColorFactor", ConvertColor(pbrMetallicRoughness.BaseColorFactor));
                material.AddProperty("metallicFactor", pbrMetallicRoughness.MetallicFactor);
                material.AddProperty("roughnessFactor", pbrMetallicRoughness.RoughnessFactor);

                if (pbrMetallicRoughness.BaseColorTexture != null) {
                    this.ConvertTexture(pbrMetallicRoughness.BaseColorTexture.Index, material, "baseColorTexture");
                }

                if (pbrMetallicRoughness.MetallicRoughnessTexture != null) {
                    this.ConvertTexture(pbrMetallicRoughness.MetallicRoughnessTexture.Index, material, "metallicRoughnessTexture");
                }
            }

            // These properties are added to every material, whether or not it has a PBR block;
            // alphaMode is stored as the enum's name.
            material.AddProperty("emissiveFactor", ConvertColor(gltfMaterial.EmissiveFactor));
            material.AddProperty("alphaMode", gltfMaterial.AlphaMode.ToString());
            material.AddProperty("alphaCutoff", gltfMaterial.AlphaCutoff);
            material.AddProperty("doubleSided", gltfMaterial.DoubleSided);

            if (gltfMaterial.NormalTexture != null) {
                this.ConvertTexture(gltfMaterial.NormalTexture.Index, material, "normalTexture");
            }

            if (gltfMaterial.OcclusionTexture != null) {
                this.ConvertTexture(gltfMaterial.OcclusionTexture.Index, material, "occlusionTexture");
            }

            if (gltfMaterial.EmissiveTexture != null) {
                this.ConvertTexture(gltfMaterial.EmissiveTexture.Index, material, "emissiveTexture");
            }

            return material;
        }

        private GltfTexture ConvertTexture(int textureIndex) {
            var gltfTexture = this._gltf.Textures[textureIndex];

            var texture = new GltfTexture {
                Name = gltfTexture.Name
            };

            // A texture with no source image keeps null Data and gets only its name and any wrap
            // modes.
            if (gltfTexture.Source.HasValue) {
                var image = this._gltf.Images[gltfTexture.Source.Value];

                // The image's name is used only when the texture itself has none.
                if (texture.Name == null) {
                    texture.Name = image.Name;
                }

                // A buffer view wins over a URI when both are present.
                if (image.BufferView.HasValue) {
                    var bufferView = this._gltf.BufferViews[image.BufferView.Value];
                    // Copies ByteLength bytes from ByteOffset into a new array; for example,
                    // offset 100 and length 50 copy bytes 100 through 149 of that buffer.
                    texture.Data = new byte[bufferView.ByteLength];
                    System.Array.Copy(this._buffersData[bufferView.Buffer], bufferView.ByteOffset, texture.Data, 0, bufferView.ByteLength);
                } else if (image.Uri != null) {
                    // For a data URI, the header up to the first comma is dropped and the rest is
                    // base64-decoded; any other URI is passed to ExternalReferenceSolver.
                    texture.Data = image.Uri.StartsWith("data:") ? System.Convert.FromBase64String(image.Uri.Substring(image.Uri.IndexOf(',') + 1)) : this.ExternalReferenceSolver(image.Uri);
                }
            }

            // Without a sampler both wrap modes keep the TextureWrapMode default.
            if (gltfTexture.Sampler.HasValue) {
                var sampler = this._gltf.Samplers[gltfTexture.Sampler.Value];
                texture.WrapModeU = ConvertWrapMode(sampler.WrapS);
                texture.WrapModeV = ConvertWrapMode(sampler.WrapT);
            }

            return texture;
        }
    }
}

/*
 * Declares the per-group state the FBX loader keeps for a geometry. This covers display settings
 * such as color, bounding box, visibility and shadow flags. It also holds flags for which vertex
 * attributes are present and one float geometry processor per attribute stream.
 */
using UnityEngine;

namespace TriLibCore.Fbx
{
    public interface IFBXGeometryGroup : IFBXGeometryGroupBase, TriLibCore.Interfaces.IGeometryGroup
    {
        Color Color { get; set; }

        Vector3 BBoxMin { get; set; }

        Vector3 BBoxMax { get; set; }

        bool PrimaryVisibility { get; set; }

        bool CastShadows { get; set; }

        bool ReceiveShadows { get; set; }

        /// <summary>
        /// A count kept apart from any collection, so callers must keep it in step themselves.
        /// </summary>
        int BlendShapeGeometryBindingsCount { get; set; }

        FBXModel Model { get; set; }

        /// <summary>
        /// Takes the loader context alongside the source group, and what gets copied is left to the
        /// implementation.
        /// </summary>
        void CopyFrom(AssetLoaderContext assetLoaderContext, IFBXGeometryGroup other);

        /// <summary>
        /// These presence flags pair with the processors below: normals, material, color, four UV
        /// sets and skin.
        /// </summary>
        bool hasNormal { get; set; }

        bool hasMaterial { get; set; }

        bool hasColor { get; set; }

        bool hasUV0 { get; set; }

        bool hasUV1 { get; set; }

        bool hasUV2 { get; set; }

        bool hasUV3 { get; set; }

        bool hasSkin { get; set; }

        System.Collections.Generic.IList<float> vertexValues { get; set; }

        FBXGeometryProcessor<float> VertexProcessor { get; set; }

        FBXGeometryProcessor<float> NormalProcessor { get; set; }

        FBXGeometryProcessor<float> ColorProcessor { get; set; }

        FBXGeometryProcessor<float> UVProcessor0 { get; set; }

        FBXGeometryProcessor<float> UVProcessor1 { get; set; }

        FBXGeometryProcessor<float> UVProcessor2 { get; set; }

        FBXGeometryProcessor<float> UVProcessor3 { get; set; }

        FBXGeometryProcessor<float> MaterialProcessor { get; set; }
    }
}

using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Describes an IGeometryGroup implementation for FBX files.
    /// </summary>
    public class FBXGeometryGroup : FBXObject, IGeometryGroup
    {
        /// <summary>
        /// Geometry color.
        /// </summary>
        public Color Color;

        /// <summary>
        /// Geometry minimum bounds.
        /// </summary>
        public Vector3 BBoxMin;

        /// <summary>
        /// Geometry maximum bounds.
        /// </summary>
        public Vector3 BBoxMax;

        /// <summary>
        /// Primary visibility flag.
        /// </summary>
        public bool PrimaryVisibility;

        /// <summary>
        /// Cast shadows flag.
        /// </summary>
        public bool CastShadows;

        /// <summary>
        /// Receive shadows flag.
        /// </summary>
        public bool ReceiveShadows;

        /// <summary>
        /// Vertices list.
        /// </summary>
        public IList<Vector3> Vertices { get; set; }

        /// <summary>
        /// Built from GeometriesDictionary on each read; the setter ignores values, so add
        /// geometries through the dictionary.
        /// </summary>
        public IList<IGeometry> Geometries
        {
            // Returns a fresh copy, so changes to the returned list never reach
            // GeometriesDictionary.
            get => new List<IGeometry>(GeometriesDictionary.Values);
            set { }
        }

        /// <summary>
        /// Normals list.
        /// </summary>
        public IList<Vector3> NormalsList { get; set; }

        /// <summary>
        /// UVs list.
        /// </summary>
        public IList<Vector2> UVsList { get; set; }

        /// <summary>
        /// UVs list 2.
        /// </summary>
        public IList<Vector2> UVsList2 { get; set; }
        
        /// <summary>
        /// UVs list 3.
        /// </summary>
        public IList<Vector2> UVsList3 { get; set; }
        
        /// <summary>
        /// UVs list 4.
        /// </summary>
        public IList<Vector2> UVsList4 { get; set; }

        /// <summary>
        /// Colors list.
        /// </summary>
        public IList<Color> ColorsList { get; set; }

        /// <summary>
        /// A dictionary of vertex IGeometry.
        /// </summary>
        public readonly Dictionary<int, IGeometry> GeometriesDictionary = new Dictionary<int, IGeometry>();

        /// <summary>
        /// Used to store BoneWeights while loading.
        /// </summary>
        public IDictionary<int, IList<TriLibCore.General.BoneWeight1>> BoneWeightsDictionary { get; set; } = new Dictionary<int, IList<TriLibCore.General.BoneWeight1>>();

        /// <summary>
        /// A list of vertex BoneWeight.
        /// </summary>
        public IList<BoneWeight> BoneWeights { get; set; }

        /// <summary>
        /// A list of IBlendShapeGeometryBinding.
        /// </summary>
        public IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; } = new List<IBlendShapeGeometryBinding>();

        /// <summary>
        /// A list of FBXPolygon.
        /// </summary>
        public List<FBXPolygon> Polygons;

        /// <summary>
        /// A list of FBX deformers.
        /// </summary>
        public readonly IList<FBXDeformer> Deformers = new List<FBXDeformer>();

        /// <summary>
        /// Constructor used to parse a FBXGeometryGroup from a FBX file.
        /// </summary>
        /// <param name="document">The current FBX document instance</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectId">The object ID.</param>
        /// <param name="objectClass">The object class.</param>
        public FBXGeometryGroup(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // Set before loading the definition so the object is typed as geometry even when no
            // definition is read.
            ObjectType = FBXObjectType.Geometry;
            // Negative IDs skip the definition defaults and leave color, bounds and flags at their
            // zero values.
            if (objectId > -1)
            {
                LoadDefinition(document);
            }
        }

        /// <inheritdoc />
        protected sealed override void LoadDefinition(FBXDocument document)
        {
            // Defaults come from the document-wide geometry definition; when it is null the fields
            // keep their zero values.
            var geometryGroupDefinition = document.GeometryGroupDefinition;
            if (geometryGroupDefinition != null)
            {
                Color = geometryGroupDefinition.Color;
                BBoxMin = geometryGroupDefinition.BBoxMin;
                BBoxMax = geometryGroupDefinition.BBoxMax;
                PrimaryVisibility = geometryGroupDefinition.PrimaryVisibility;
                CastShadows = geometryGroupDefinition.CastShadows;
                ReceiveShadows = geometryGroupDefinition.ReceiveShadows;
            }
        }
    }
}

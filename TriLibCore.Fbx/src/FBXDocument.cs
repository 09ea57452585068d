/*
 * Turns the FBX node table into a tree of models with their geometries and deformers. The
 * constructor reads three sections in a fixed order: geometry defaults from Definitions, then
 * every Geometry, Model and Deformer from Objects into a dictionary keyed by object ID, then
 * Connections, which look up both ends by ID and link them. Each geometry is built in stages that
 * share its polygon list: positions are scaled and converted, polygons are split at negative
 * indices, and each layer element adds one index per corner. Finally, polygons are grouped by
 * material into geometries of shared vertex data.
 */
using System;
using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using TriLibCore.Utils;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Builds the model tree from the FBX node table: the geometry definition, the objects, and the
    /// connections between them.
    /// </summary>
    public class FBXDocument
    {
        private readonly AssetLoaderContext _assetLoaderContext;

        /// <summary>
        /// The objects by ID.
        /// </summary>
        private readonly Dictionary<long, FBXObject> _objects = new Dictionary<long, FBXObject>();

        /// <summary>
        /// The defaults of every geometry, from Definitions; null when the file has none.
        /// </summary>
        public FBXGeometryGroup GeometryGroupDefinition;

        /// <summary>
        /// The root model, ID 0 in the connections.
        /// </summary>
        public readonly FBXModel RootModel;

        public FBXDocument(FBXProcessor processor, AssetLoaderContext assetLoaderContext)
        {
            _assetLoaderContext = assetLoaderContext;
            RootModel = new FBXModel(this, null, 0, null);
            // The root goes into the dictionary under ID 0 so that connections whose parent ID is
            // 0 find it like any other object.
            _objects.Add(0, RootModel);
            var rootNode = processor.RootNode;
            if (rootNode.TryGetNode("Definitions", out var definitions))
            {
                LoadDefinitions(definitions);
            }
            if (rootNode.TryGetNode("Objects", out var objects))
            {
                LoadObjects(objects);
            }
            // Connections must be read after Objects, since a connection is used only when both of
            // its IDs are already in the dictionary.
            if (rootNode.TryGetNode("Connections", out var connections))
            {
                LoadConnections(connections);
            }
        }

        /// <summary>
        /// Reads the geometry definition: Color, BBoxMin, BBoxMax and the visibility and shadow flags.
        /// </summary>
        private void LoadDefinitions(FBXNode definitions)
        {
            foreach (var objectType in definitions.Children)
            {
                // Only a Geometry object type that has both a PropertyTemplate and a Properties70
                // child is read; any other entry is skipped. If several match, each one replaces
                // the definition made by the one before.
                if (objectType.Name != "ObjectType" || objectType.Properties.GetString(0) != "Geometry" ||
                    !objectType.TryGetNode("PropertyTemplate", out var propertyTemplate) || !propertyTemplate.TryGetNode("Properties70", out var properties70))
                {
                    continue;
                }
                GeometryGroupDefinition = new FBXGeometryGroup(this, null, -1, propertyTemplate.Properties.GetString(0));
                foreach (var property in properties70.Children)
                {
                    var properties = property.Properties;
                    // In a Properties70 entry, index 0 is the property name and its values start
                    // at index 4, so a colour or vector takes indices 4 to 6. Names not listed
                    // here are ignored.
                    switch (properties.GetString(0))
                    {
                        case "Color":
                            GeometryGroupDefinition.Color = new Color((float)properties.GetDouble(4), (float)properties.GetDouble(5), (float)properties.GetDouble(6), 1f);
                            break;
                        case "BBoxMin":
                            GeometryGroupDefinition.BBoxMin = new Vector3((float)properties.GetDouble(4), (float)properties.GetDouble(5), (float)properties.GetDouble(6));
                            break;
                        case "BBoxMax":
                            GeometryGroupDefinition.BBoxMax = new Vector3((float)properties.GetDouble(4), (float)properties.GetDouble(5), (float)properties.GetDouble(6));
                            break;
                        case "Primary Visibility":
                            // Flags are stored as integers, and any non-zero value counts as true.
                            GeometryGroupDefinition.PrimaryVisibility = properties.GetLong(4) != 0;
                            break;
                        case "Casts Shadows":
                            GeometryGroupDefinition.CastShadows = properties.GetLong(4) != 0;
                            break;
                        case "Receive Shadows":
                            GeometryGroupDefinition.ReceiveShadows = properties.GetLong(4) != 0;
                            break;
                    }
                }
            }
        }

        private void LoadObjects(FBXNode objects)
        {
            foreach (var node in objects.Children)
            {
                var properties = node.Properties;
                var objectId = properties.GetLong(0);
                var name = GetObjectName(properties.GetString(1));
                var objectClass = properties.GetString(2);
                // Nodes other than Geometry, Model and Deformer get no object, so connections that
                // name them are skipped. The indexer assignment means a later object with the same
                // ID replaces the earlier one.
                switch (node.Name)
                {
                    case "Geometry":
                        _objects[objectId] = LoadGeometryGroup(node, name, objectId, objectClass);
                        break;
                    case "Model":
                        _objects[objectId] = new FBXModel(this, name, objectId, objectClass);
                        break;
                    case "Deformer":
                        _objects[objectId] = new FBXDeformer(this, name, objectId, objectClass);
                        break;
                }
            }
        }

        /// <summary>
        /// Joins the objects that each object-to-object connection names, child first.
        /// </summary>
        private void LoadConnections(FBXNode connections)
        {
            foreach (var connection in connections.Children)
            {
                var properties = connection.Properties;
                // A connection's values are its kind, then the child ID, then the parent ID; only
                // "OO" (object to object) connections between known IDs are used.
                if (connection.Name != "C" || properties.GetString(0) != "OO" ||
                    !_objects.TryGetValue(properties.GetLong(1), out var child) || !_objects.TryGetValue(properties.GetLong(2), out var parent))
                {
                    continue;
                }
                // Pairs of any other type combination are ignored. A model given a second geometry
                // keeps only the last one connected.
                if (child is FBXGeometryGroup geometryGroup && parent is FBXModel geometryModel)
                {
                    geometryModel.GeometryGroup = geometryGroup;
                }
                else if (child is FBXModel model && parent is FBXModel parentModel)
                {
                    parentModel.Children.Add(model);
                }
                else if (child is FBXDeformer deformer && parent is FBXGeometryGroup deformedGeometryGroup)
                {
                    deformedGeometryGroup.Deformers.Add(deformer);
                }
            }
        }

        /// <summary>
        /// Takes off the class that ASCII files put before a name ("Geometry::Cube") and binary files
        /// after it ("Cube\0\u0001Geometry").
        /// </summary>
        private static string GetObjectName(string name)
        {
            // With "Geometry::Cube", the separator is found at 8 and the substring from 10 gives
            // "Cube".
            var asciiSeparator = name.IndexOf("::", StringComparison.Ordinal);
            if (asciiSeparator >= 0)
            {
                return name.Substring(asciiSeparator + 2);
            }
            var binarySeparator = name.IndexOf("\0\u0001", StringComparison.Ordinal);
            return binarySeparator >= 0 ? name.Substring(0, binarySeparator) : name;
        }

        /// <summary>
        /// Reads a mesh: its vertices, its polygons with each corner's normal, UV and colour index and
        /// each polygon's material index, and one geometry for each material index.
        /// </summary>
        private FBXGeometryGroup LoadGeometryGroup(FBXNode node, string name, long objectId, string objectClass)
        {
            var geometryGroup = new FBXGeometryGroup(this, name, objectId, objectClass);
            // Positions are scaled before the handedness conversion, and normals are never scaled.
            var scaleFactor = _assetLoaderContext.Options.ScaleFactor;
            var vertexValues = GetArray(node, "Vertices");
            var vertices = new List<Vector3>(vertexValues.Length / 3);
            // The loop needs three values left, so a trailing one or two values make no vertex;
            // nine values give three vertices.
            for (var i = 0; i + 2 < vertexValues.Length; i += 3)
            {
                vertices.Add(RightHandToLeftHandConverter.ConvertPoint(ToVector3(vertexValues, i) * scaleFactor));
            }
            geometryGroup.Vertices = vertices;
            // A negative index, bitwise-not, is the last corner of a polygon.
            var polygonVertexIndex = GetArray(node, "PolygonVertexIndex");
            var polygons = new List<FBXPolygon>();
            var polygonStart = 0;
            // Indices after the last negative one never close a polygon and are dropped.
            for (var i = 0; i < polygonVertexIndex.Length; i++)
            {
                var index = ToInt(polygonVertexIndex[i]);
                if (index < 0)
                {
                    // With [0, 1, -3], the end is found at i = 2, giving an array of three: 0 and
                    // 1 are copied, and the last is ~(-3) = 2.
                    var vertexIndices = new int[i - polygonStart + 1];
                    for (var corner = 0; corner < vertexIndices.Length - 1; corner++)
                    {
                        vertexIndices[corner] = ToInt(polygonVertexIndex[polygonStart + corner]);
                    }
                    vertexIndices[vertexIndices.Length - 1] = ~index;
                    polygons.Add(new FBXPolygon(false, vertexIndices));
                    // The next polygon starts just after the closing index.
                    polygonStart = i + 1;
                }
            }
            geometryGroup.Polygons = polygons;
            var uvLayer = 0;
            foreach (var layerElement in node.Children)
            {
                switch (layerElement.Name)
                {
                    case "LayerElementNormal":
                        geometryGroup.NormalsList = LoadLayerElement(layerElement, "Normals", "NormalsIndex", 3, polygons, polygon => polygon.NormalsIndicesList,
                            (values, i) => RightHandToLeftHandConverter.ConvertPoint(ToVector3(values, i)));
                        break;
                    // Only the first four UV layers are read; a fifth has no matching case and is
                    // skipped.
                    case "LayerElementUV" when uvLayer < 4:
                        // The lambda reads this copy, so it keeps the layer number taken before
                        // uvLayer was incremented.
                        var layer = uvLayer++;
                        var uvs = LoadLayerElement(layerElement, "UV", "UVIndex", 2, polygons, polygon => layer == 0 ? polygon.UVsIndicesList : layer == 1 ? polygon.UVsIndicesList2 : layer == 2 ? polygon.UVsIndicesList3 : polygon.UVsIndicesList4,
                            (values, i) => new Vector2(ToFloat(values[i]), ToFloat(values[i + 1])));
                        switch (layer)
                        {
                            case 0:
                                geometryGroup.UVsList = uvs;
                                break;
                            case 1:
                                geometryGroup.UVsList2 = uvs;
                                break;
                            case 2:
                                geometryGroup.UVsList3 = uvs;
                                break;
                            default:
                                geometryGroup.UVsList4 = uvs;
                                break;
                        }
                        break;
                    case "LayerElementColor":
                        geometryGroup.ColorsList = LoadLayerElement(layerElement, "Colors", "ColorIndex", 4, polygons, polygon => polygon.ColorIndicesList,
                            (values, i) => new Color(ToFloat(values[i]), ToFloat(values[i + 1]), ToFloat(values[i + 2]), ToFloat(values[i + 3])));
                        break;
                    case "LayerElementMaterial":
                        LoadMaterials(layerElement, polygons);
                        break;
                }
            }
            LoadGeometries(geometryGroup, vertices);
            return geometryGroup;
        }

        /// <summary>
        /// Reads a layer element's values, and adds each corner's index into them to the corner list
        /// that getCornerIndices gives for each polygon.
        /// </summary>
        private static List<T> LoadLayerElement<T>(FBXNode layerElement, string valuesName, string indicesName, int valueSize, List<FBXPolygon> polygons,
            Func<FBXPolygon, List<int>> getCornerIndices, Func<object[], int, T> convert)
        {
            var values = GetArray(layerElement, valuesName);
            var list = new List<T>(values.Length / valueSize);
            // Values are taken in groups of valueSize, so an incomplete last group is dropped;
            // eight UV values give four Vector2s.
            for (var i = 0; i + valueSize <= values.Length; i += valueSize)
            {
                list.Add(convert(values, i));
            }
            var mapping = GetMapping(layerElement);
            var indices = GetIndices(layerElement, indicesName);
            // cornerIndex counts corners across all polygons in order, which is the position
            // ByPolygonVertex mapping and the index arrays use.
            var cornerIndex = 0;
            for (var polygonIndex = 0; polygonIndex < polygons.Count; polygonIndex++)
            {
                var polygon = polygons[polygonIndex];
                var cornerIndices = getCornerIndices(polygon);
                for (var corner = 0; corner < polygon.VertexIndices.Count; corner++, cornerIndex++)
                {
                    var index = MapIndex(mapping, cornerIndex, polygonIndex, polygon.VertexIndices[corner]);
                    // With IndexToDirect, the mapped index picks an entry of the index array, and
                    // that entry is what gets stored. For example, the first corner of the second
                    // polygon after a triangle has cornerIndex 3, so UVIndex[3] is stored. With
                    // Direct, the mapped index is stored as it is.
                    cornerIndices.Add(indices == null ? index : ToInt(indices[index]));
                }
            }
            return list;
        }

        /// <summary>
        /// Gives each polygon its material index: the Materials value that the mapping points at for its
        /// first corner.
        /// </summary>
        private static void LoadMaterials(FBXNode layerElement, List<FBXPolygon> polygons)
        {
            var materials = GetArray(layerElement, "Materials");
            var mapping = GetMapping(layerElement);
            // Corners must be counted here as well, so that ByPolygonVertex mapping reaches each
            // polygon's first corner.
            var cornerIndex = 0;
            for (var polygonIndex = 0; polygonIndex < polygons.Count; polygonIndex++)
            {
                var polygon = polygons[polygonIndex];
                // Only the first corner is looked at, so with ByPolygon mapping this is
                // Materials[polygonIndex], and with no or AllSame mapping every polygon gets
                // Materials[0].
                polygon.MaterialIndex = ToInt(materials[MapIndex(mapping, cornerIndex, polygonIndex, polygon.VertexIndices[0])]);
                cornerIndex += polygon.VertexIndices.Count;
            }
        }

        /// <summary>
        /// Makes one geometry for each material index from the polygons' triangles. Corners that share
        /// all their indices share one VertexData, and the triangles' winding is reversed, as the glTF
        /// reader does.
        /// </summary>
        private static void LoadGeometries(FBXGeometryGroup geometryGroup, IList<Vector3> vertices)
        {
            foreach (var polygon in geometryGroup.Polygons)
            {
                // Polygons with more than four corners have BuildIndices called with the vertex
                // positions before their IndexToIndices is read.
                if (polygon.VertexIndices.Count > 4)
                {
                    polygon.BuildIndices(vertices);
                }
                // Polygons that share a material index add to the same geometry, which is made
                // when that index is first seen.
                if (!geometryGroup.GeometriesDictionary.TryGetValue(polygon.MaterialIndex, out var geometry))
                {
                    geometry = new GenericGeometry
                    {
                        MaterialIndex = polygon.MaterialIndex,
                        VertexData = new Dictionary<VertexData, int>(),
                        Indices = new List<int>()
                    };
                    geometryGroup.GeometriesDictionary.Add(polygon.MaterialIndex, geometry);
                }
                // Each entry of IndexToIndices is a corner position within the polygon and adds
                // exactly one index to the geometry.
                foreach (var corner in polygon.IndexToIndices)
                {
                    var vertexData = new VertexData(polygon.VertexIndices[corner],
                        GetCornerIndex(polygon.NormalsIndicesList, corner),
                        GetCornerIndex(polygon.UVsIndicesList, corner),
                        GetCornerIndex(polygon.UVsIndicesList2, corner),
                        GetCornerIndex(polygon.UVsIndicesList3, corner),
                        GetCornerIndex(polygon.UVsIndicesList4, corner),
                        GetCornerIndex(polygon.ColorIndicesList, corner));
                    if (!geometry.VertexData.TryGetValue(vertexData, out var vertexDataIndex))
                    {
                        // A new vertex data gets the next free number, so numbers run 0, 1, 2 in
                        // the order corners are first seen.
                        vertexDataIndex = geometry.VertexData.Count;
                        geometry.VertexData.Add(vertexData, vertexDataIndex);
                    }
                    geometry.Indices.Add(vertexDataIndex);
                }
            }
            // Reversing the whole list turns the triangles (a, b, c), (d, e, f) into (f, e, d),
            // (c, b, a), so each triangle's winding flips. The cast holds because every geometry's
            // Indices was made as a List<int> above.
            foreach (var geometry in geometryGroup.GeometriesDictionary.Values)
            {
                ((List<int>)geometry.Indices).Reverse();
            }
        }

        /// <summary>
        /// The corner's index in a corner list, or -1 when the polygon has no such list.
        /// </summary>
        private static int GetCornerIndex(List<int> cornerIndices, int corner)
        {
            // A layer that was never loaded leaves its corner list empty, so every corner gets -1
            // for it.
            return corner < cornerIndices.Count ? cornerIndices[corner] : -1;
        }

        /// <summary>
        /// The index of a value for a corner, by the layer's MappingInformationType.
        /// </summary>
        private static int MapIndex(string mapping, int cornerIndex, int polygonIndex, int vertexIndex)
        {
            switch (mapping)
            {
                case "ByPolygonVertex":
                    return cornerIndex;
                case "ByVertice":
                case "ByVertex":
                    return vertexIndex;
                case "ByPolygon":
                    return polygonIndex;
                // A missing mapping (null), AllSame, and any other name all map to the first
                // value.
                default:
                    return 0;
            }
        }

        private static string GetMapping(FBXNode layerElement)
        {
            return layerElement.TryGetNode("MappingInformationType", out var mapping) ? mapping.Properties.GetString(0) : null;
        }

        /// <summary>
        /// The index array of an IndexToDirect layer, or null for a Direct one.
        /// </summary>
        private static object[] GetIndices(FBXNode layerElement, string indicesName)
        {
            // When ReferenceInformationType is missing or isn't IndexToDirect, null is returned
            // and the mapped index is used directly on the values.
            return layerElement.TryGetNode("ReferenceInformationType", out var reference) && reference.Properties.GetString(0) == "IndexToDirect" ? GetArray(layerElement, indicesName) : null;
        }

        /// <summary>
        /// The elements of a child array node, or none when there is no such child.
        /// </summary>
        private static object[] GetArray(FBXNode node, string name)
        {
            // An empty array makes the loops that read it do nothing, so a missing child yields no
            // vertices, polygons or layer values.
            return node.TryGetNode(name, out var arrayNode) ? arrayNode.Properties.GetArray() : new object[0];
        }

        private static Vector3 ToVector3(object[] values, int index)
        {
            return new Vector3(ToFloat(values[index]), ToFloat(values[index + 1]), ToFloat(values[index + 2]));
        }

        private static float ToFloat(object value)
        {
            // Convert accepts any boxed numeric type, so float, double, int and long arrays all
            // read the same way; with a string value, the invariant culture makes parsing
            // independent of the locale.
            return (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int ToInt(object value)
        {
            // A double is rounded to the nearest integer, and a long outside the int range throws
            // an OverflowException.
            return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

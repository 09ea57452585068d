using System.IO;
using System.Linq;
using System.Text;
using TriLibCore;
using TriLibCore.Fbx;
using TriLibCore.Interfaces;
using UnityEngine;
using Xunit;

public class FbxReaderTests
{
    private const string Definitions = @"; FBX 7.4.0 project file
Definitions:  {
	ObjectType: ""Geometry"" {
		Count: 1
		PropertyTemplate: ""FbxMesh"" {
			Properties70:  {
				P: ""Color"", ""ColorRGB"", ""Color"", """",0.25,0.5,0.75
				P: ""BBoxMax"", ""Vector3D"", ""Vector"", """",1,2.5e-1,-3
				P: ""Primary Visibility"", ""bool"", """", """",1
				P: ""Casts Shadows"", ""bool"", """", """",0
				P: ""Receive Shadows"", ""bool"", """", """",1
			}
		}
	}
}
";

    private static FBXModel ReadAscii(string text, float scaleFactor = 1f)
    {
        var context = new AssetLoaderContext();
        context.Options.ScaleFactor = scaleFactor;
        return (FBXModel)new FBXReader().ReadStream(new MemoryStream(Encoding.UTF8.GetBytes(text)), context, "dir/model.fbx");
    }

    /// <summary>
    /// One geometry, with the given vertices, polygon vertex indices and layer elements, in one model.
    /// </summary>
    private static FBXGeometryGroup ReadGeometry(string vertices, string polygonVertexIndex, string layerElements = "")
    {
        var root = ReadAscii($@"Objects:  {{
	Geometry: 10, ""Geometry::Shape"", ""Mesh"" {{
		Vertices: *0 {{
			a: {vertices}
		}}
		PolygonVertexIndex: *0 {{
			a: {polygonVertexIndex}
		}}
{layerElements}
	}}
	Model: 20, ""Model::Mesh"", ""Mesh"" {{
	}}
}}
Connections:  {{
	C: ""OO"",20,0
	C: ""OO"",10,20
}}
");
        return (FBXGeometryGroup)root.Children[0].GeometryGroup;
    }

    [Fact]
    public void ReadsAsciiFile()
    {
        var root = ReadAscii(Definitions + @"Objects:  {
	Geometry: 10, ""Geometry::Quad"", ""Mesh"" {
		Vertices: *12 {
			a: 0,0,0,1,0,0,1,1,0,0,1,0
		}
		PolygonVertexIndex: *4 {
			a: 0,1,2,-4
		}
	}
	Model: 20, ""Model::Parent"", ""Null"" {
		Shading: T
	}
	Model: 21, ""Model::Child"", ""Mesh"" {
	}
	Deformer: 30, ""Deformer::Skin"", ""Skin"" {
	}
}
Connections:  {
	C: ""OO"",20,0
	C: ""OO"",21,20
	C: ""OO"",10,21
	C: ""OO"",30,10
}
", 2f);
        Assert.Equal("model", root.Name);
        var parent = (FBXModel)Assert.Single(root.Children);
        Assert.Equal("Parent", parent.Name);
        var child = Assert.Single(parent.Children);
        var group = (FBXGeometryGroup)child.GeometryGroup;
        Assert.Equal("Quad", group.Name);
        Assert.Equal(new Vector3(-2, 0, 0), group.Vertices[1]);
        Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), group.Color);
        Assert.Equal(new Vector3(1, 0.25f, -3), group.BBoxMax);
        Assert.True(group.PrimaryVisibility && group.ReceiveShadows && !group.CastShadows);
        Assert.Equal(6, Assert.Single(group.Geometries).Indices.Count);
        Assert.Equal("Skin", Assert.Single(group.Deformers).Name);
    }

    [Theory]
    [InlineData("data/scene.fbx")]
    [InlineData("data/scene7500.fbx")]
    public void ReadsBinaryFileWith32Or64BitRecords(string path)
    {
        var root = new FBXReader().ReadStream(File.OpenRead(path), new AssetLoaderContext(), path);
        Assert.Equal(new[] { "Cube", "Armature" }, root.Children.Select(child => child.Name));
        var cube = root.Children[0];
        var group = (FBXGeometryGroup)cube.GeometryGroup;
        Assert.Equal(8, group.Vertices.Count);
        Assert.Equal(24, group.NormalsList.Count);
        Assert.Equal(14, group.UVsList.Count);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1f), group.Color);
        Assert.Equal(new[] { 18, 18 }, group.Geometries.Select(geometry => geometry.Indices.Count));
        Assert.Single(group.Deformers);
        Assert.Equal(9, Assert.Single(cube.Children[0].GeometryGroup.Geometries).Indices.Count);
        Assert.Equal("Bone2", root.Children[1].Children[0].Children[0].Name);
    }

    [Fact]
    public void AsciiNodesAreCountedAndChainedNodesBeforeArrays()
    {
        var processor = new FBXProcessor(new FBXReader());
        processor.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes("; comment\nA: 1 {\n\tV: *2 {\n\t\ta: 1.5e-3,-2\n\t}\n\tP: \"x\", T\n\tC: -4.25\n}\n")));
        Assert.Equal(5, processor.Nodes.Count);
        var root = processor.RootNode;
        Assert.Equal("FBXRoot", root.Name);
        Assert.True(root.TryGetNode("A", out var node));
        Assert.Equal(3, node.NodesCount);
        var children = node.Children.ToArray();
        Assert.Equal(new[] { "P", "C", "V" }, children.Select(child => child.Name));
        Assert.Equal("T", children[0].Properties.GetString(1));
        Assert.Equal(-4.25, children[1].Properties.GetDouble(0));
        Assert.Equal(-1, children[2].FirstNodeIndex);
        Assert.Equal(new object[] { "1.5e-3", "-2" }, children[2].Properties.GetArray());
    }

    [Fact]
    public void BinaryArraysAreReadWhenAskedAfterOtherReads()
    {
        var processor = new FBXProcessor(new FBXReader());
        processor.ReadStream(File.OpenRead("data/scene7500.fbx"));
        processor.RootNode.TryGetNode("Objects", out var objects);
        var geometry = objects.Children.First(node => node.Name == "Geometry");
        geometry.TryGetNode("Vertices", out var vertices);
        geometry.TryGetNode("PolygonVertexIndex", out var polygonVertexIndex);
        var first = vertices.Properties.GetArray();
        Assert.Equal(24, polygonVertexIndex.Properties.GetArray().Length);
        Assert.Equal(first, vertices.Properties.GetArray());
        Assert.Equal(24, first.Length);
    }

    [Fact]
    public void LayerElementsFollowTheirMappingAndReferenceModes()
    {
        var group = ReadGeometry("0,0,0,1,0,0,1,1,0,0,1,0,2,2,0", "0,1,-3,0,2,3,-5", @"
		LayerElementNormal: 0 {
			MappingInformationType: ""ByPolygonVertex""
			ReferenceInformationType: ""Direct""
			Normals: *21 {
				a: 0,0,1,0,0,1,0,0,1,0,0,1,0,0,1,0,0,1,1,0,0
			}
		}
		LayerElementUV: 0 {
			MappingInformationType: ""ByPolygonVertex""
			ReferenceInformationType: ""IndexToDirect""
			UV: *4 {
				a: 0,0,1,1
			}
			UVIndex: *7 {
				a: 1,0,1,0,1,0,1
			}
		}
		LayerElementColor: 0 {
			MappingInformationType: ""ByVertice""
			ReferenceInformationType: ""Direct""
			Colors: *20 {
				a: 1,0,0,1,0,1,0,1,0,0,1,1,1,1,1,1,0,0,0,1
			}
		}
		LayerElementMaterial: 0 {
			MappingInformationType: ""ByPolygon""
			ReferenceInformationType: ""IndexToDirect""
			Materials: *2 {
				a: 1,0
			}
		}
		LayerElementUV: 1 {
			MappingInformationType: ""AllSame""
			ReferenceInformationType: ""Direct""
			UV: *2 {
				a: 0.5,0.5
			}
		}");
        var polygons = group.Polygons;
        Assert.Equal(new[] { 3, 4, 5, 6 }, polygons[1].NormalsIndicesList);
        Assert.Equal(new Vector3(-1, 0, 0), group.NormalsList[6]);
        Assert.Equal(new[] { 1, 0, 1 }, polygons[0].UVsIndicesList);
        Assert.Equal(new[] { 0, 2, 3, 4 }, polygons[1].ColorIndicesList);
        Assert.Equal(new[] { 1, 0 }, polygons.Select(polygon => polygon.MaterialIndex));
        Assert.Equal(new[] { 0, 0, 0, 0 }, polygons[1].UVsIndicesList2);
        Assert.Equal(new Vector2(0.5f, 0.5f), group.UVsList2[0]);
        Assert.Equal(new[] { 1, 0 }, group.Geometries.Select(geometry => geometry.MaterialIndex));
    }

    [Fact]
    public void TrianglesQuadsAndNgonsKeepTheirCornerOrder()
    {
        // A triangle, a quad, and a concave pentagon whose fourth corner points inwards.
        var group = ReadGeometry("0,0,0,2,0,0,2,2,0,1,0.5,0,0,2,0", "0,1,-3,0,1,2,-5,0,1,2,3,-5");
        var geometry = Assert.Single(group.Geometries);
        var corners = geometry.Indices.Reverse().Select(index => geometry.VertexData.Single(entry => entry.Value == index).Key.VertexIndex).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 0, 1, 2, 2, 4, 0, 1, 2, 3, 0, 1, 3, 4, 0, 3 }, corners);
    }

    [Fact]
    public void NgonNamingAMissingVertexGivesNoTrianglesAndTheRestLoads()
    {
        var group = ReadGeometry("0,0,0,1,0,0,1,1,0", "0,1,-3,0,1,2,99,-1");
        Assert.Equal(new[] { 2, 1, 0 }, Assert.Single(group.Geometries).Indices);
        Assert.Empty(group.Polygons[1].IndexToIndices);
    }
}

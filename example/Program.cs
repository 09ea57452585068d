// Loads a model file with the reader whose extensions hold the file's, and prints the model tree,
// one line a thing, indented by depth. This does the engine's part: it only reads the tree.
using System;
using System.IO;
using System.Linq;
using TriLibCore;
using TriLibCore.Fbx;
using TriLibCore.Gltf;
using TriLibCore.Interfaces;

// The program takes exactly one argument, the model path; any other count prints the usage and
// returns 1.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- FILE");
    return 1;
}
// Each factory runs only after its extension list matches, so a reader is created only for the
// chosen format.
var readers = new (string[] Extensions, Func<ReaderBase> Create)[]
{
    (GltfReader.GetExtensions(), () => new GltfReader()),
    (FBXReader.GetExtensions(), () => new FBXReader())
};
// The extension is lowercased without its dot, so "Model.FBX" becomes "fbx" and matches the
// lowercase lists.
var extension = Path.GetExtension(args[0]).TrimStart('.').ToLowerInvariant();
// When no entry matches, FirstOrDefault returns a default tuple whose Create is null, and ?. then
// yields a null reader instead of throwing.
var reader = readers.FirstOrDefault(entry => entry.Extensions.Contains(extension)).Create?.Invoke();
if (reader == null)
{
    Console.Error.WriteLine($"No reader reads .{extension} files.");
    return 1;
}
// The path is passed as the file name, so an unnamed root takes the file's name and external files
// are opened from its directory.
var root = reader.ReadStream(File.OpenRead(args[0]), new AssetLoaderContext(), args[0]);
PrintModel(root, 0);
// Only the root's animations are printed, and a null list counts as empty.
foreach (var animation in root.Animations ?? Array.Empty<IAnimation>())
{
    Print(0, $"Animation {animation.Name} ({animation.FrameRate} fps)");
    foreach (var binding in animation.AnimationCurveBindings)
    {
        Print(1, $"Model {binding.Model.Name}");
        foreach (var curve in binding.AnimationCurves)
        {
            Print(2, $"Curve {curve.Property}: {curve.KeyFrames.Count} keys");
        }
    }
}
return 0;

// Indents two spaces for each depth level.
static void Print(int depth, string text) => Console.WriteLine(new string(' ', depth * 2) + text);

static void PrintModel(IModel model, int depth)
{
    // A zero LocalScale leaves the transform text out of the line.
    var transform = model.LocalScale.Equals(default(UnityEngine.Vector3)) ? "" : $" position {model.LocalPosition} rotation {model.LocalRotation} scale {model.LocalScale}";
    Print(depth, $"Model {model.Name}{transform}");
    var geometryGroup = model.GeometryGroup;
    if (geometryGroup != null)
    {
        Print(depth + 1, $"Geometry group {geometryGroup.Name}: {geometryGroup.Vertices.Count} vertices, {geometryGroup.NormalsList?.Count ?? 0} normals, " +
                         $"{geometryGroup.UVsList?.Count ?? 0} UVs, {geometryGroup.ColorsList?.Count ?? 0} colors");
        // FBX geometry groups get an extra line with their colour, visibility and shadow flags.
        if (geometryGroup is FBXGeometryGroup fbxGeometryGroup)
        {
            Print(depth + 2, $"Color {fbxGeometryGroup.Color}, primary visibility {fbxGeometryGroup.PrimaryVisibility}, " +
                             $"casts shadows {fbxGeometryGroup.CastShadows}, receives shadows {fbxGeometryGroup.ReceiveShadows}");
        }
        foreach (var geometry in geometryGroup.Geometries)
        {
            Print(depth + 2, $"Geometry material {geometry.MaterialIndex}: {geometry.Indices?.Count ?? 0} indices");
        }
    }
    foreach (var material in model.Materials ?? Array.Empty<IMaterial>())
    {
        Print(depth + 1, $"Material {material?.Name}");
        // A null material entry prints an empty name and no properties.
        foreach (var property in material?.Properties ?? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, object>>())
        {
            // A texture property prints its name, byte count and wrap modes; any other value
            // prints through its ToString.
            Print(depth + 2, property.Value is ITexture texture
                ? $"{property.Key}: texture {texture.Name}, {texture.Data?.Length ?? 0} bytes, wrap {texture.WrapModeU}/{texture.WrapModeV}"
                : $"{property.Key}: {property.Value}");
        }
    }
    if (model.Bones != null)
    {
        Print(depth + 1, $"{model.Bones.Count} bones, {model.BindPoses?.Count ?? 0} bind poses");
    }
    // Children are printed depth-first, one level deeper than their parent.
    foreach (var child in model.Children ?? Array.Empty<IModel>())
    {
        PrintModel(child, depth + 1);
    }
}

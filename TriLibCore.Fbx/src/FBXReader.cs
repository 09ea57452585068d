/*
 * Reads an FBX stream into a model tree. The base call first keeps the context and file name. An
 * FBXProcessor then parses the stream, and an FBXDocument builds the root model from the processor
 * and the context. The root is named after the file when it has no name.
 */
using System;
using System.IO;
using TriLibCore.Interfaces;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Reads ASCII and binary FBX 7.x files.
    /// </summary>
    public class FBXReader : ReaderBase
    {
        public static string[] GetExtensions()
        {
            return new[] { "fbx" };
        }

        /// <inheritdoc />
        public override IModel ReadStream(Stream stream, AssetLoaderContext assetLoaderContext, string filename = null, Action<float> onProgress = null)
        {
            base.ReadStream(stream, assetLoaderContext, filename, onProgress);
            var processor = new FBXProcessor(this);
            processor.ReadStream(stream);
            var document = new FBXDocument(processor, assetLoaderContext);
            // The stream is closed before returning, so a caller cannot read it again after this
            // call.
            stream.Close();
            PostProcessModel(document.RootModel, filename);
            return document.RootModel;
        }
    }
}

using TriLibCore.Interfaces;

namespace TriLibCore
{
    /// <summary>
    /// Base of every model file reader.
    /// </summary>
    public abstract class ReaderBase
    {
        private string _filename;

        /// <summary>
        /// The context of the current load.
        /// </summary>
        public AssetLoaderContext AssetLoaderContext { get; private set; }

        /// <summary>
        /// Reads a model file from the stream. Readers override this and call it first: it keeps the
        /// context and the file name that the reader's other members use.
        /// </summary>
        /// <param name="stream">The stream to read.</param>
        /// <param name="assetLoaderContext">The context of the load.</param>
        /// <param name="filename">The model file name, used to name the root and to find files beside it.</param>
        /// <param name="onProgress">Called with the load progress.</param>
        /// <returns>The root model.</returns>
        public virtual IModel ReadStream(System.IO.Stream stream, AssetLoaderContext assetLoaderContext, string filename = null, System.Action<float> onProgress = null)
        {
            AssetLoaderContext = assetLoaderContext;
            _filename = filename;
            return null;
        }

        /// <summary>
        /// Names the root model, which the reader leaves unnamed, after the file.
        /// </summary>
        protected void PostProcessModel(IModel model, string filename)
        {
            if (model.Name == null && filename != null)
            {
                model.Name = System.IO.Path.GetFileNameWithoutExtension(filename);
            }
        }

        /// <summary>
        /// Writes a message about the load to the error output.
        /// </summary>
        public void WriteLog(string text)
        {
            System.Console.Error.WriteLine(text);
        }

        /// <summary>
        /// Opens a file that lies beside the model file.
        /// </summary>
        protected System.IO.Stream ReadExternalFile(string name)
        {
            var directory = _filename == null ? null : System.IO.Path.GetDirectoryName(_filename);
            return System.IO.File.OpenRead(System.IO.Path.Combine(directory ?? "", name));
        }
    }
}

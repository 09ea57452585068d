namespace TriLibCore
{
    /// <summary>
    /// Holds what a load needs besides the stream.
    /// </summary>
    public class AssetLoaderContext
    {
        /// <summary>
        /// The options of the load.
        /// </summary>
        public AssetLoaderOptions Options = new AssetLoaderOptions();
    }

    /// <summary>
    /// Options the caller sets for a load.
    /// </summary>
    public class AssetLoaderOptions
    {
        /// <summary>
        /// Factor applied to positions and translations.
        /// </summary>
        public float ScaleFactor = 1f;
    }
}

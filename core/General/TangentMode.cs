namespace TriLibCore.General
{
    /// <summary>
    /// How an animation curve's tangents are made.
    /// </summary>
    public enum TangentMode
    {
        /// <summary>
        /// Straight lines between keys.
        /// </summary>
        Linear,

        /// <summary>
        /// Each key holds until the next.
        /// </summary>
        Step,

        /// <summary>
        /// The file gives the tangents.
        /// </summary>
        Editable
    }
}

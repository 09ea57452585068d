using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// An IAnimationCurveBinding that keeps its curves by animated property.
    /// </summary>
    public class GenericAnimationCurveBinding : IAnimationCurveBinding
    {
        public IModel Model { get; set; }

        /// <summary>
        /// The curves, keyed by the property they animate.
        /// </summary>
        public readonly Dictionary<string, IAnimationCurve> AnimationCurvesDictionary = new Dictionary<string, IAnimationCurve>();

        /// <summary>
        /// A new list copied from AnimationCurvesDictionary on each read.
        /// </summary>
        public IList<IAnimationCurve> AnimationCurves => new List<IAnimationCurve>(AnimationCurvesDictionary.Values);
    }
}

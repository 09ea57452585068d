using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// The curves that animate one model.
    /// </summary>
    public interface IAnimationCurveBinding
    {
        IModel Model { get; set; }
        IList<IAnimationCurve> AnimationCurves { get; }
    }
}

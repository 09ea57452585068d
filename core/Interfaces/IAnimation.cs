using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// An animation: the curves it binds to each model.
    /// </summary>
    public interface IAnimation : IObject
    {
        float FrameRate { get; set; }
        IList<IAnimationCurveBinding> AnimationCurveBindings { get; set; }
    }
}

using System.Collections.Generic;
using TriLibCore.General;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// The keys of one animated property, such as "localPosition.x".
    /// </summary>
    public interface IAnimationCurve
    {
        string Property { get; set; }
        IList<Keyframe> KeyFrames { get; set; }
        TangentMode TangentMode { get; set; }
    }
}

using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A blend shape of a geometry group, with its keys.
    /// </summary>
    public interface IBlendShapeGeometryBinding : IObject
    {
        IList<IBlendShapeKey> Keys { get; set; }
    }
}

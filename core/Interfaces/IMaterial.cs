using System.Collections.Generic;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A material: its properties by name (numbers, colours, flags and textures).
    /// </summary>
    public interface IMaterial : IObject
    {
        IDictionary<string, object> Properties { get; }
    }
}

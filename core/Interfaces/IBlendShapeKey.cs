namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A key of a blend shape.
    /// </summary>
    public interface IBlendShapeKey
    {
    }
}

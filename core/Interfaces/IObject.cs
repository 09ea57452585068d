namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A named thing of the model tree.
    /// </summary>
    public interface IObject
    {
        string Name { get; set; }
    }
}

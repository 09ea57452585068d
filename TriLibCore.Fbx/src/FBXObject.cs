namespace TriLibCore.Fbx
{
    /// <summary>
    /// An object of the FBX Objects section.
    /// </summary>
    public abstract class FBXObject
    {
        /// <summary>
        /// The object name, without its class prefix or suffix.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The ID the connections refer to; 0 is the root.
        /// </summary>
        public readonly long ObjectId;

        /// <summary>
        /// The object class, such as "Mesh" or "Skin".
        /// </summary>
        public readonly string ObjectClass;

        /// <summary>
        /// The object type.
        /// </summary>
        public FBXObjectType ObjectType;

        /// <summary>
        /// Creates an object; the derived class loads its definition.
        /// </summary>
        /// <param name="document">The current FBX document instance</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectId">The object ID.</param>
        /// <param name="objectClass">The object class.</param>
        protected FBXObject(FBXDocument document, string name, long objectId, string objectClass)
        {
            Name = name;
            ObjectId = objectId;
            ObjectClass = objectClass;
        }

        /// <summary>
        /// Takes the defaults of the object's type from the document's definitions.
        /// </summary>
        protected virtual void LoadDefinition(FBXDocument document)
        {
        }
    }
}

using System.Collections.Generic;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// One node of the FBX node table: its name, its values, and the chain of its children. Held by
    /// value in FBXProcessor.Nodes, so a change is made on a copy and written back.
    /// </summary>
    public struct FBXNode
    {
        private readonly FBXProcessor _processor;

        /// <summary>
        /// The node name, such as "Objects" or "Vertices".
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// The node values.
        /// </summary>
        public readonly FBXProperties Properties;

        /// <summary>
        /// The number of direct children.
        /// </summary>
        public readonly int NodesCount;

        /// <summary>
        /// Index of the first child in FBXProcessor.Nodes, or -1 when there is none.
        /// </summary>
        public int FirstNodeIndex;

        /// <summary>
        /// Index of the next sibling in FBXProcessor.Nodes, or -1 when there is none.
        /// </summary>
        public int NextNodeIndex;

        /// <summary>
        /// Creates a node with no children and no next sibling.
        /// </summary>
        public FBXNode(FBXProcessor processor, string name, FBXProperties properties, int nodesCount)
        {
            _processor = processor;
            Name = name;
            Properties = properties;
            NodesCount = nodesCount;
            FirstNodeIndex = -1;
            NextNodeIndex = -1;
        }

        /// <summary>
        /// The direct children, in chain order.
        /// </summary>
        public IEnumerable<FBXNode> Children
        {
            get
            {
                var nodes = _processor.Nodes;
                for (var index = FirstNodeIndex; index >= 0; index = nodes[index].NextNodeIndex)
                {
                    yield return nodes[index];
                }
            }
        }

        /// <summary>
        /// Finds the first direct child with the given name.
        /// </summary>
        /// <returns>True when there is one.</returns>
        public bool TryGetNode(string name, out FBXNode node)
        {
            foreach (var child in Children)
            {
                if (child.Name == name)
                {
                    node = child;
                    return true;
                }
            }
            node = default;
            return false;
        }
    }
}

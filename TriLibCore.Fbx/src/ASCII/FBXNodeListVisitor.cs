using Antlr4.Runtime.Misc;

namespace TriLibCore.Fbx.ASCII
{
    /// <summary>
    /// NodeIndex is -1 when no node was added. NodesCount holds the number of direct children, e.g.
    /// 3 nodes plus 2 arrays gives 5.
    /// </summary>
    public struct FBXNodeResult
    {
        public int NodeIndex;
        public int NodesCount;

        public FBXNodeResult(int nodeIndex, int nodesCount)
        {
            NodeIndex = nodeIndex;
            NodesCount = nodesCount;
        }
    }

    /// <summary>
    /// A non-null counter tells every visitor to count nodes only, not to create them.
    /// </summary>
    public class FBXNodesCounter
    {
        public int NodesCount;
    }

    public class FBXNodeListVisitor : FbxBaseVisitor<FBXNodeResult>
    {
        private readonly ReaderBase _reader;
        private readonly FBXProcessor _processor;
        private readonly FBXNodesCounter _nodesCounter;

        public FBXNodeListVisitor(ReaderBase reader, FBXProcessor processor, FBXNodesCounter nodesCounter)
        {
            _reader = reader;
            _processor = processor;
            _nodesCounter = nodesCounter;
        }

        /// <summary>
        /// Links the children into a chain through NextNodeIndex and returns the first child's
        /// index. All plain nodes are chained before all arrays, whatever their order in the text.
        /// </summary>
        public override FBXNodeResult VisitNodeList(FbxParser.NodeListContext context)
        {
            var valueIndex = -1;
            var lastValueIndex = -1;
            var nodes = context.node();
            var arrays = context.array();
            if (nodes.Length != 0)
            {
                var nodeVisitor = new FBXNodeVisitor(_reader, _processor, _nodesCounter);
                for (var i = 0; i < nodes.Length; i++)
                {
                    var result = nodeVisitor.Visit(nodes[i]);
                    // In the counting pass every index is -1, so valueIndex and lastValueIndex
                    // stay -1 and Nodes is never read.
                    if (valueIndex < 0)
                    {
                        valueIndex = result.NodeIndex;
                    }
                    if (lastValueIndex >= 0)
                    {
                        // The node is copied out, changed and written back, because changing the
                        // copy alone would not update the stored entry.
                        var previousValue = _processor.Nodes[lastValueIndex];
                        previousValue.NextNodeIndex = result.NodeIndex;
                        _processor.Nodes[lastValueIndex] = previousValue;
                    }
                    lastValueIndex = result.NodeIndex;
                }
            }
            if (arrays.Length != 0)
            {
                var propertyVisitor = new FBXArrayVisitor(_processor, _nodesCounter);
                for (var i = 0; i < arrays.Length; i++)
                {
                    var result = propertyVisitor.Visit(arrays[i]);
                    if (valueIndex < 0)
                    {
                        valueIndex = result.NodeIndex;
                    }
                    if (lastValueIndex >= 0)
                    {
                        var previousValue = _processor.Nodes[lastValueIndex];
                        previousValue.NextNodeIndex = result.NodeIndex;
                        _processor.Nodes[lastValueIndex] = previousValue;
                    }
                    lastValueIndex = result.NodeIndex;
                }
            }
            return new FBXNodeResult(valueIndex, arrays.Length + nodes.Length);
        }
    }
}

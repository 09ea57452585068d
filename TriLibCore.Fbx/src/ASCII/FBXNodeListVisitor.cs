/*
 * Links the entries of one level of the parse tree into a sibling chain, and defines the result
 * and counter types passed between the visitors. Each child is visited by a node or array visitor
 * that gets this visitor's counter. In the counting pass nothing is added and only the counter
 * grows. In the building pass each returned index is written into the previous sibling's
 * NextNodeIndex.
 */
using Antlr4.Runtime.Misc;

namespace TriLibCore.Fbx.ASCII
{
    /// <summary>
    /// NodeIndex is -1 when no node was added, and NodesCount is the number of direct entries in a
    /// list, or 0 for a single array.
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
    /// One instance is handed down through all visitors, so every counted entry adds to the same
    /// total.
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

        public override FBXNodeResult VisitNodeList(FbxParser.NodeListContext context)
        {
            var firstNodeIndex = -1;
            var lastNodeIndex = -1;
            var nodes = context.node();
            var arrays = context.array();
            if (nodes.Length != 0)
            {
                var nodeVisitor = new FBXNodeVisitor(_reader, _processor, _nodesCounter);
                for (var i = 0; i < nodes.Length; i++)
                {
                    var result = nodeVisitor.Visit(nodes[i]);
                    // In the counting pass every index is -1, so firstNodeIndex and lastNodeIndex
                    // stay -1 and Nodes is never read.
                    if (firstNodeIndex < 0)
                    {
                        firstNodeIndex = result.NodeIndex;
                    }
                    if (lastNodeIndex >= 0)
                    {
                        var previousNode = _processor.Nodes[lastNodeIndex];
                        previousNode.NextNodeIndex = result.NodeIndex;
                        _processor.Nodes[lastNodeIndex] = previousNode;
                    }
                    lastNodeIndex = result.NodeIndex;
                }
            }
            // Arrays are chained after all plain nodes, so siblings run nodes first, then arrays,
            // whatever their order in the text.
            if (arrays.Length != 0)
            {
                var arrayVisitor = new FBXArrayVisitor(_processor, _nodesCounter);
                for (var i = 0; i < arrays.Length; i++)
                {
                    var result = arrayVisitor.Visit(arrays[i]);
                    if (firstNodeIndex < 0)
                    {
                        firstNodeIndex = result.NodeIndex;
                    }
                    if (lastNodeIndex >= 0)
                    {
                        var previousNode = _processor.Nodes[lastNodeIndex];
                        previousNode.NextNodeIndex = result.NodeIndex;
                        _processor.Nodes[lastNodeIndex] = previousNode;
                    }
                    lastNodeIndex = result.NodeIndex;
                }
            }
            // Example: nodes at 5 and 9 and an array at 12 are chained 5 to 9 to 12 and give (5,
            // 3); the count covers direct entries only.
            return new FBXNodeResult(firstNodeIndex, arrays.Length + nodes.Length);
        }
    }
}

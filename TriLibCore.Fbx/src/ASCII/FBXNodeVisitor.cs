/*
 * Walks one node of the parsed ASCII FBX tree. Whether a counter was supplied picks one of two
 * passes. The counting pass only tallies nodes. The building pass turns the node into an FBXNode
 * and registers it with the processor. Both passes pass their dependencies on to a node-list
 * visitor so that child nodes are handled the same way.
 */
#region

using Antlr4.Runtime.Tree;

#endregion

namespace TriLibCore.Fbx.ASCII
{
    public class FBXNodeVisitor : FbxBaseVisitor<FBXNodeResult>
    {
        private readonly ReaderBase _reader;
        private readonly FBXProcessor _processor;
        private readonly FBXNodesCounter _nodesCounter;

        public FBXNodeVisitor(ReaderBase reader, FBXProcessor processor, FBXNodesCounter nodesCounter)
        {
            _reader = reader;
            _processor = processor;
            _nodesCounter = nodesCounter;
        }

        public override FBXNodeResult VisitNode(FbxParser.NodeContext context)
        {
            var nodeListVisitor = new FBXNodeListVisitor(_reader, _processor, _nodesCounter);
            var nodeList = context.nodeList();
            // A non-null counter means the counting pass, which creates no nodes, so properties
            // are never read in that pass.
            if (_nodesCounter != null)
            {
                _nodesCounter.NodesCount++;
                if (nodeList != null)
                {
                    nodeListVisitor.Visit(nodeList);
                }

                // The counting pass returns the sentinel index -1 with a count of 0, because no
                // node was added.
                return new FBXNodeResult(-1, 0);
            }
            else
            {
                var id = context.IDENTIFIER();
                // A node with no identifier token is still built, under the name "unnamed".
                var nodeName = id != null ? id.GetText() : "unnamed";
                var propertiesVisitor = new FBXPropertiesVisitor(_processor, _nodesCounter);
                var dataList = context.dataList();
                var properties = dataList != null ? propertiesVisitor.Visit(dataList) : default;
                // A missing child list yields index -1 and count 0, the same shape as the counting
                // result.
                var childrenResult = nodeList != null
                    ? nodeListVisitor.Visit(nodeList)
                    : new FBXNodeResult(-1, 0);
                // The children's result supplies both the child count and the index of the first
                // child, which is stored as FirstNodeIndex.
                var fbxNode = new FBXNode(_processor, nodeName, properties, childrenResult.NodesCount)
                {
                    FirstNodeIndex = childrenResult.NodeIndex
                };
                // The index returned by AddNode becomes this node's index for its caller.
                return new FBXNodeResult(_processor.AddNode(fbxNode), childrenResult.NodesCount);
            }
        }
    }
}

/*
 * Handles the whole parsed document: it visits the top-level node list, then either wraps that
 * list in an "FBXRoot" node or, when counting, adds one to the shared count for that root.
 */
using Antlr4.Runtime.Misc;

namespace TriLibCore.Fbx.ASCII
{
    public class FBXDocumentVisitor : FbxBaseVisitor<FBXNodeResult>
    {
        private readonly ReaderBase _reader;
        private readonly FBXProcessor _processor;
        public FBXNodesCounter NodesCounter;

        public FBXDocumentVisitor(ReaderBase reader, FBXProcessor processor, FBXNodesCounter nodesCounter)
        {
            _reader = reader;
            _processor = processor;
            NodesCounter = nodesCounter;
        }

        public override FBXNodeResult VisitDocument(FbxParser.DocumentContext context)
        {
            var nodeListVisitor = new FBXNodeListVisitor(_reader, _processor, NodesCounter);
            var nodeResult = context.nodeList() != null ? nodeListVisitor.Visit(context.nodeList()) : new FBXNodeResult(-1, 0);
            if (NodesCounter == null)
            {
                // The root's FirstNodeIndex points at the first top-level entry, or -1 for an
                // empty document, and its result carries the number of top-level entries.
                var node = new FBXNode(_processor, "FBXRoot", default(FBXProperties), 0) { FirstNodeIndex = nodeResult.NodeIndex };
                return new FBXNodeResult(_processor.AddNode(node), nodeResult.NodesCount);
            }
            NodesCounter.NodesCount += 1;
            return new FBXNodeResult(-1, 0);
        }
    }
}

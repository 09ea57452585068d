/*
 * Turns one parsed array entry into a node, or only counts it. With no counter, it reads the name
 * (falling back to "unnamed"), parses the optional data list into properties, adds the node to the
 * processor and returns its index; with a counter, it only adds one to the shared count.
 */
using Antlr4.Runtime.Misc;

namespace TriLibCore.Fbx.ASCII
{
    public class FBXArrayVisitor : FbxBaseVisitor<FBXNodeResult>
    {
        private readonly FBXProcessor _processor;
        private readonly FBXNodesCounter _nodesCounter;

        public FBXArrayVisitor(FBXProcessor processor, FBXNodesCounter nodesCounter)
        {
            _processor = processor;
            _nodesCounter = nodesCounter;
        }

        public override FBXNodeResult VisitArray(FbxParser.ArrayContext context)
        {
            if (_nodesCounter == null)
            {
                var nameNode = context.IDENTIFIER();
                var name = nameNode != null ? nameNode.GetText() : "unnamed";
                var propertiesVisitor = new FBXPropertiesVisitor(_processor, _nodesCounter);
                // An array without a data list gets default properties.
                var properties = context.dataList() != null ? propertiesVisitor.Visit(context.dataList()) : default(FBXProperties);
                var node = new FBXNode(_processor, name, properties, 0);
                return new FBXNodeResult(_processor.AddNode(node), 0);
            }
            _nodesCounter.NodesCount += 1;
            return new FBXNodeResult(-1, 0);
        }
    }
}

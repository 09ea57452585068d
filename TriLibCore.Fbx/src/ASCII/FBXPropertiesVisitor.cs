/*
 * Turns a parsed data list into an FBXProperties object bound to the processor, passing the list's
 * data values through as they are.
 */
#region

using Antlr4.Runtime.Tree;

#endregion

namespace TriLibCore.Fbx.ASCII
{
    public class FBXPropertiesVisitor : FbxBaseVisitor<FBXProperties>
    {
        private readonly FBXProcessor _processor;
        private readonly FBXNodesCounter _nodesCounter;

        public FBXPropertiesVisitor(FBXProcessor processor, FBXNodesCounter nodesCounter)
        {
            _processor = processor;
            _nodesCounter = nodesCounter;
        }
        
        /// <summary>
        /// Only data lists are overridden here, and any other context falls back to the base
        /// visitor.
        /// </summary>
        public override FBXProperties VisitDataList(FbxParser.DataListContext context)
        {
            var dataValues = context.dataValue();
            return new FBXProperties(_processor, 0, dataValues);
        }
    }
}

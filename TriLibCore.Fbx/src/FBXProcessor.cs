using System.Collections.Generic;
using System.IO;
using Antlr4.Runtime;
using TriLibCore.Fbx.ASCII;
using TriLibCore.Fbx.Binary;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Reads an ASCII or binary FBX stream into one node table. Children come before their parent,
    /// and the last node is the root, "FBXRoot".
    /// </summary>
    public class FBXProcessor
    {
        /// <summary>
        /// The reader this processor reads for.
        /// </summary>
        public readonly ReaderBase Reader;

        /// <summary>
        /// The node table.
        /// </summary>
        public List<FBXNode> Nodes;

        public FBXProcessor(ReaderBase reader)
        {
            Reader = reader;
        }

        /// <summary>
        /// The root node, added last.
        /// </summary>
        public FBXNode RootNode => Nodes[Nodes.Count - 1];

        /// <summary>
        /// Adds a node to the table.
        /// </summary>
        /// <returns>The node index.</returns>
        public int AddNode(FBXNode node)
        {
            Nodes.Add(node);
            return Nodes.Count - 1;
        }

        /// <summary>
        /// Fills the node table from the stream. A binary file's arrays are read later, so the stream
        /// must stay open while the table is used.
        /// </summary>
        public void ReadStream(Stream stream)
        {
            var binaryReader = new FBXBinaryReader(this, stream);
            if (binaryReader.ReadHeader())
            {
                Nodes = new List<FBXNode>();
                binaryReader.ReadDocument();
                return;
            }
            stream.Seek(0, SeekOrigin.Begin);
            var parser = new FbxParser(new CommonTokenStream(new FbxLexer(new AntlrInputStream(stream))));
            var document = parser.document();
            // The first pass counts the nodes to size the table, the second fills it.
            var nodesCounter = new FBXNodesCounter();
            new FBXDocumentVisitor(Reader, this, nodesCounter).Visit(document);
            Nodes = new List<FBXNode>(nodesCounter.NodesCount);
            new FBXDocumentVisitor(Reader, this, null).Visit(document);
        }
    }
}

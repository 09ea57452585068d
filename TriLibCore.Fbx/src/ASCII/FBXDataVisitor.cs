/*
 * Turns an ANTLR-parsed ASCII FBX data list into an object array, one entry per data value,
 * holding the raw token text. VisitDataList does all the work and keeps no state beyond the reader
 * given to the constructor.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;

namespace TriLibCore.Fbx.ASCII
{
    /// <summary>
    /// Used to visit nodes and fetch values to build a value list.
    /// </summary>
    public class FBXDataVisitor : FbxBaseVisitor<object[]>
    {
        private readonly ReaderBase _reader;

        public FBXDataVisitor(ReaderBase reader)
        {
            _reader = reader;
        }

        /// <inheritdoc/>
        public override object[] VisitDataList([NotNull] FbxParser.DataListContext context)
        {
            var dataList = context.dataValue();
            // There is one slot per data value, so each array index matches that value's position
            // in the parsed list.
            var returnValue = new object[dataList.Length];
            for (var i = 0; i < dataList.Length; i++)
            {
                object value = null;
                var dataValue = dataList[i];
                // Numbers are kept as text and are not parsed here. If more than one token kind
                // matches, the last check wins. If none matches, the slot stays null.
                var integer = dataValue.INTEGER();
                if (integer != null)
                {
                    value = integer.GetText();
                }
                var floatNode = dataValue.FLOAT();
                if (floatNode != null)
                {
                    value = floatNode.GetText();
                }
                var stringNode = dataValue.STRING();
                if (stringNode != null)
                {
                    // Trim removes every leading and trailing double quote, so a token "Model" is
                    // stored as Model.
                    value = stringNode.GetText().Trim('"');
                }
                var character = dataValue.CHARACTER();
                if (character != null)
                {
                    value = character.GetText();
                }
                returnValue[i] = value;
            }
            return returnValue;
        }
    }
}

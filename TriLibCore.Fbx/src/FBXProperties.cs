using System.Globalization;
using System.Linq;
using TriLibCore.Fbx.ASCII;
using TriLibCore.Fbx.Binary;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// The values of a node. An ASCII file gives them as text and a binary file as typed values, with
    /// an FBXLazyPropertyReader for each array; the members below read both the same way.
    /// </summary>
    public struct FBXProperties
    {
        private readonly object[] _values;

        /// <summary>
        /// Takes the values of an ASCII data list from the given offset on.
        /// </summary>
        public FBXProperties(FBXProcessor processor, int offset, FbxParser.DataValueContext[] dataValues)
        {
            var values = dataValues.Length == 0 ? new object[0] : new FBXDataVisitor(processor.Reader).VisitDataList((FbxParser.DataListContext)dataValues[0].Parent);
            _values = values.Skip(offset).ToArray();
        }

        /// <summary>
        /// Takes the values read from a binary file.
        /// </summary>
        public FBXProperties(object[] values)
        {
            _values = values;
        }

        /// <summary>
        /// The number of values.
        /// </summary>
        public int Count => _values == null ? 0 : _values.Length;

        public string GetString(int index) => System.Convert.ToString(_values[index], CultureInfo.InvariantCulture);

        public long GetLong(int index) => System.Convert.ToInt64(_values[index], CultureInfo.InvariantCulture);

        public double GetDouble(int index) => System.Convert.ToDouble(_values[index], CultureInfo.InvariantCulture);

        /// <summary>
        /// The elements of an array node: a binary array is read from the file now; an ASCII array's
        /// elements are its values.
        /// </summary>
        public object[] GetArray()
        {
            return Count == 1 && _values[0] is FBXLazyPropertyReader lazyPropertyReader ? lazyPropertyReader.AsArray() : _values ?? new object[0];
        }
    }
}

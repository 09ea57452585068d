using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Gltf
{
	public class GltfMaterial : IMaterial
	{
		public string Name { get; set; }
		public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

		/// <summary>
		/// Sets a property, replacing one of the same name.
		/// </summary>
		public void AddProperty(string propertyName, object value)
		{
			Properties[propertyName] = value;
		}
	}
}

/*
 * Holds a glTF animation's name, its frame rate and the curve bindings for each animated model.
 */
using System.Collections.Generic;
using TriLibCore.Interfaces;

namespace TriLibCore.Gltf
{
	public class GltfAnimation : IAnimation
	{
		public string Name { get; set; }
		public float FrameRate { get; set; }
		public IList<IAnimationCurveBinding> AnimationCurveBindings { get; set; }
	}
}

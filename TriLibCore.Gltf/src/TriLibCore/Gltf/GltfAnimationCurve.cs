using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Gltf
{
	public class GltfAnimationCurve : IAnimationCurve
	{
		public string Property { get; set; }
		public IList<Keyframe> KeyFrames { get; set; }
		public TangentMode TangentMode { get; set; }

		/// <summary>
		/// Makes the tangents the interpolation implies: a Linear key gets the slopes to its
		/// neighbours (zero where it has none), a Step key infinite tangents, which hold its value
		/// until the next key. Editable keys keep the file's tangents.
		/// </summary>
		public void SetTangents()
		{
			for (var i = 0; i < KeyFrames.Count; i++)
			{
				var keyFrame = KeyFrames[i];
				switch (TangentMode)
				{
					case TangentMode.Step:
						keyFrame.inTangent = float.PositiveInfinity;
						keyFrame.outTangent = float.PositiveInfinity;
						break;
					case TangentMode.Linear:
						keyFrame.inTangent = i > 0 ? Slope(KeyFrames[i - 1], keyFrame) : 0f;
						keyFrame.outTangent = i < KeyFrames.Count - 1 ? Slope(keyFrame, KeyFrames[i + 1]) : 0f;
						break;
					default:
						return;
				}
				KeyFrames[i] = keyFrame;
			}
		}

		private static float Slope(Keyframe from, Keyframe to)
		{
			return (to.value - from.value) / (to.time - from.time);
		}
	}
}

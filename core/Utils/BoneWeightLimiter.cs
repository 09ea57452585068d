using System.Collections.Generic;
using System.Linq;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>
    /// Makes the engine's bone weights, four at most a vertex, from a geometry group's weights.
    /// </summary>
    public static class BoneWeightLimiter
    {
        /// <summary>
        /// Fills BoneWeights with one entry for each vertex: the four heaviest weights that
        /// BoneWeightsDictionary gives the vertex, normalised to add up to one.
        /// </summary>
        public static void ProcessGeometryGroup(IGeometryGroup geometryGroup)
        {
            var boneWeights = new BoneWeight[geometryGroup.Vertices.Count];
            foreach (var entry in geometryGroup.BoneWeightsDictionary)
            {
                var heaviest = entry.Value.OrderByDescending(boneWeight => boneWeight.Weight).Take(4).ToArray();
                var total = heaviest.Sum(boneWeight => boneWeight.Weight);
                var weights = new float[4];
                var indices = new int[4];
                for (var i = 0; i < heaviest.Length; i++)
                {
                    indices[i] = heaviest[i].Index;
                    weights[i] = total > 0f ? heaviest[i].Weight / total : 0f;
                }
                boneWeights[entry.Key] = new BoneWeight
                {
                    boneIndex0 = indices[0], boneIndex1 = indices[1], boneIndex2 = indices[2], boneIndex3 = indices[3],
                    weight0 = weights[0], weight1 = weights[1], weight2 = weights[2], weight3 = weights[3]
                };
            }
            geometryGroup.BoneWeights = boneWeights;
        }
    }
}

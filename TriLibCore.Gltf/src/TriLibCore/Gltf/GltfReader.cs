/*
 * Reads a glTF 2.0 document, in text or binary form, from a stream and turns it into a tree of
 * models with geometry, materials, textures, skins and animations. ParseModel runs the conversion
 * in a fixed order. Buffers come first, because accessor reads need their bytes. Textures,
 * materials and skins follow. Then scenes are converted, which recursively builds one model per
 * reached node and records it in _models by node index. Skin bone lists and animations come last,
 * since both look nodes up in _models. Positions, rotations and matrices go through the
 * right-to-left-hand converter, and translations are also multiplied by the loader's ScaleFactor.
 */
using TriLibCore.Extensions;

namespace TriLibCore.Gltf {
    /// <summary>
    /// Represents a GLTF 2.0 Importer.
    /// </summary>
    public partial class GltfReader : ReaderBase {
        /// <summary>
        /// Parsed glTF schema for the current read; ParseModel sets it before any conversion helper
        /// runs.
        /// </summary>
        private glTFLoader2.Schema.Gltf _gltf;
        /// <summary>
        /// Source stream, kept so ExternalReferenceSolver can rewind it to extract the embedded
        /// binary chunk; ParseModel closes it at the end.
        /// </summary>
        private System.IO.Stream _stream;
        /// <summary>
        /// Raw bytes of each glTF buffer, indexed like _gltf.Buffers; ConvertAccessorData looks
        /// buffer views up here.
        /// </summary>
        private byte[][] _buffersData;

        /// <summary>
        /// Converted materials by glTF material index; ConvertModel maps each geometry's
        /// MaterialIndex into this array, so it must be filled before scenes are converted.
        /// </summary>
        private TriLibCore.Interfaces.IMaterial[] _materials;
        /// <summary>
        /// Converted textures by glTF texture index; stays null unless the file has both textures
        /// and images, in which case the material-level ConvertTexture logs instead of adding a
        /// property.
        /// </summary>
        private TriLibCore.Interfaces.ITexture[] _textures;
        /// <summary>
        /// Model built for each glTF node that some scene reaches, keyed by node index;
        /// ConvertModel fills it, and skin and animation resolution read it afterwards.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, TriLibCore.Interfaces.IModel> _models;

        /// <summary>
        /// One entry per glTF skin, mapping joint node index to bind pose; an entry is null when
        /// its skin lists no joints.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, UnityEngine.Matrix4x4>[] _skins;

        /// <summary>
        /// Extensions are returned without a leading dot, and a new array is built on each call.
        /// </summary>
        public static string[] GetExtensions() {
            return new[] {"gltf", "glb"};
        }

        /// <summary>
        /// The base setup runs first with the same arguments, then the stream is parsed and the
        /// finished root goes through the shared post-processing.
        /// </summary>
        public override TriLibCore.Interfaces.IModel ReadStream(System.IO.Stream stream, TriLibCore.AssetLoaderContext assetLoaderContext, string filename = null, System.Action<float> onProgress = null) {
            base.ReadStream(stream, assetLoaderContext, filename, onProgress);
            var model = this.ParseModel(stream);
            base.PostProcessModel(model, filename);
            return model;
        }

        /// <summary>
        /// Builds a root model whose children are one model per glTF scene and whose animations
        /// come from the file's animation list. The steps run in dependency order: accessors need
        /// buffers, ConvertModel needs materials, and both bone lists and animations need _models,
        /// which only exists once scenes are converted.
        /// </summary>
        private TriLibCore.Interfaces.IModel ParseModel(System.IO.Stream stream) {
            this._stream = stream;
            // Parses the JSON or GLB container into the schema; binary buffer contents are fetched
            // separately below.
            this._gltf = glTFLoader2.Interface.LoadModel(this._stream);

            if (this._gltf.Buffers != null) {
                // Convert Buffers
                this._buffersData = new byte[this._gltf.Buffers.Length][];

                // The array exists before this loop so ExternalReferenceSolver can test slot 0
                // while buffer 0 itself is loading, when that slot is still null.
                for (var bufferIndex = 0; bufferIndex < this._gltf.Buffers.Length; bufferIndex++) {
                    // Each buffer is resolved through ExternalReferenceSolver, which treats a null
                    // name as the embedded binary chunk and any other name as an external file.
                    this._buffersData[bufferIndex] = glTFLoader2.Interface.LoadBinaryBuffer(this._gltf, bufferIndex, this.ExternalReferenceSolver);
                }
            }
            
            // Textures need the image list as well; if either list is missing, _textures stays
            // null.
            if (this._gltf.Textures != null && this._gltf.Images != null) {
                // Convert Textures
                this._textures = new TriLibCore.Interfaces.ITexture[this._gltf.Textures.Length];

                // Slots match glTF texture indices, which the material-level ConvertTexture relies
                // on when it indexes _textures.
                for (var textureIndex = 0; textureIndex < this._gltf.Textures.Length; textureIndex++) {
                    this._textures[textureIndex] = this.ConvertTexture(textureIndex);
                }
            }

            // Materials must be ready before the scene pass, since ConvertModel reads _materials.
            if (this._gltf.Materials != null) {
                // Convert Materials
                this._materials = new TriLibCore.Interfaces.IMaterial[this._gltf.Materials.Length];

                for (var materialIndex = 0; materialIndex < this._gltf.Materials.Length; materialIndex++) {
                    this._materials[materialIndex] = this.ConvertMaterial(materialIndex);
                }
            }

            // Bind poses are read from accessors, so buffers must already be loaded.
            if (this._gltf.Skins != null) {
                this._skins = new System.Collections.Generic.Dictionary<int, UnityEngine.Matrix4x4>[this._gltf.Skins.Length];

                // Slot i holds skin i, because PostProcessGltfModel indexes this array by a node's
                // skin number.
                for (var skinIndex = 0; skinIndex < this._gltf.Skins.Length; skinIndex++) {
                    // Convert Skins
                    this._skins[skinIndex] = this.ConvertBindPoses(this._gltf.Skins[skinIndex]);
                }
            }

            // Root model; it gets no name or transform here, only scene children and animations.
            var gltfModel = new GltfModel();

            if (this._gltf.Scenes != null) {
                // The node map exists only when scenes exist; without scenes it stays null, no
                // bones are attached and every animation channel is skipped.
                this._models = new System.Collections.Generic.Dictionary<int, TriLibCore.Interfaces.IModel>();
                // Convert Scenes

                gltfModel.Children = new TriLibCore.Interfaces.IModel[this._gltf.Scenes.Length];

                for (var sceneIndex = 0; sceneIndex < this._gltf.Scenes.Length; sceneIndex++) {
                    // Each scene becomes one child, and converting it recursively registers every
                    // node it reaches in _models.
                    gltfModel.Children[sceneIndex] = this.ConvertScene(sceneIndex);
                }

                // Bones are attached only after all scenes are done, because a skin's joints can
                // sit anywhere in the hierarchy and must already be in _models.
                if (this._gltf.Nodes != null) {
                    for (var nodeIndex = 0; nodeIndex < this._gltf.Nodes.Length; nodeIndex++) {
                        this.PostProcessGltfModel(nodeIndex);
                    }
                }
            }

            // Animations come after scenes for the same reason: channels are resolved to models
            // through _models.
            if (this._gltf.Animations != null) {
                gltfModel.Animations = new TriLibCore.Interfaces.IAnimation[this._gltf.Animations.Length];

                for (var animationIndex = 0; animationIndex < this._gltf.Animations.Length; animationIndex++) {
                    gltfModel.Animations[animationIndex] = this.ConvertAnimation(animationIndex);
                }
            }

            // The stream is closed here, so ExternalReferenceSolver must not be used once
            // ParseModel returns.
            this._stream.Close();
            return gltfModel;
        }

        /// <summary>
        /// Gives a skinned node's model its bone list and bind poses, taken from the skin's joint
        /// map; nodes without a skin, or that no scene reached, are left alone.
        /// </summary>
        private void PostProcessGltfModel(int index) {
            var gltfNode = this._gltf.Nodes[index];

            // Nodes that no scene reaches have no model.
            if (gltfNode.Skin.HasValue && this._models.TryGetValue(index, out var model)) {
                // The node's skin number indexes the array built from _gltf.Skins.
                var skinDictionary = this._skins[gltfNode.Skin.Value];
                var bones = new TriLibCore.Interfaces.IModel[skinDictionary.Count];
                var bindPoses = new UnityEngine.Matrix4x4[skinDictionary.Count];
                var boneIndex = 0;

                // Bone and bind pose come from the same entry, so bones[i] and bindPoses[i] always
                // describe one joint. Example: enumerating joints {4: A, 9: B} in that order gives
                // bones [model 4, model 9] and bindPoses [A, B].
                foreach (var skinDictionaryEntry in skinDictionary) {
                    // A joint node that no scene reached is missing from _models, and this lookup
                    // then throws KeyNotFoundException.
                    bones[boneIndex] = this._models[skinDictionaryEntry.Key];
                    bindPoses[boneIndex] = skinDictionaryEntry.Value;
                    boneIndex++;
                }

                model.Bones = bones;
                model.BindPoses = bindPoses;
            }
        }

        /// <summary>
        /// Maps each joint node index to its inverse bind matrix. The matrix is converted to
        /// left-handed form, with its translation scaled like node positions. A node listed twice
        /// keeps its last matrix, so the map can hold fewer entries than Joints. Returns null when
        /// the skin has no joint list.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, UnityEngine.Matrix4x4> ConvertBindPoses(glTFLoader2.Schema.Skin gltfSkin) {
            if (gltfSkin.Joints != null) {
                var skinDictionary = new System.Collections.Generic.Dictionary<int, UnityEngine.Matrix4x4>();
                // Without inverse bind matrices, each bind pose is the identity.
                var skinData = gltfSkin.InverseBindMatrices.HasValue ? this.ConvertAccessorData<UnityEngine.Matrix4x4>(this._gltf.Accessors[gltfSkin.InverseBindMatrices.Value], convertHand: true) : null;

                // Matrix j belongs to joint j, so the accessor must hold at least Joints.Length
                // matrices or the indexer throws.
                for (var jointIndex = 0; jointIndex < gltfSkin.Joints.Length; jointIndex++) {
                    var bindPose = skinData == null ? UnityEngine.Matrix4x4.identity : skinData[jointIndex];
                    var jointValue = gltfSkin.Joints[jointIndex];
                    skinDictionary[jointValue] = bindPose;
                }

                return skinDictionary;
            }

            return null;
        }

        /// <summary>
        /// Turns one glTF animation into per-node curve bindings at a fixed frame rate of 60. Each
        /// channel that reaches a converted node yields one binding. Translation and scale become
        /// three curves, rotation four, and any other target path yields a binding with no curves.
        /// </summary>
        private GltfAnimation ConvertAnimation(int animationIndex) {
            var gltfAnimation = this._gltf.Animations[animationIndex];

            var animation = new GltfAnimation {
                Name = gltfAnimation.Name,
                AnimationCurveBindings = new System.Collections.Generic.List<TriLibCore.Interfaces.IAnimationCurveBinding>(gltfAnimation.Channels.Length),
                FrameRate = 60
            };

            foreach (var gltfChannel in gltfAnimation.Channels) {
                // Channels that target nodes no scene reaches are skipped.
                if (gltfChannel.Target.Node.HasValue && this._models != null && this._models.TryGetValue(gltfChannel.Target.Node.Value, out var targetModel)) {
                    var animationCurveBinding = new TriLibCore.Interfaces.GenericAnimationCurveBinding {
                        Model = targetModel
                    };
                    var channelTargetType = gltfChannel.Target.Path;
                    // The channel's sampler supplies both the key times (input accessor) and the
                    // key values (output accessor).
                    var animationSampler = gltfAnimation.Samplers[gltfChannel.Sampler];

                    // Cubic-spline keys carry tangents from the file, so they stay editable; step
                    // and linear tangents are computed later by AddCurve through SetTangents.
                    var tangentMode = animationSampler.Interpolation switch {
                        glTFLoader2.Schema.AnimationSampler.InterpolationEnum.CUBICSPLINE => TriLibCore.General.TangentMode.Editable,
                        glTFLoader2.Schema.AnimationSampler.InterpolationEnum.STEP => TriLibCore.General.TangentMode.Step,
                        _ => TriLibCore.General.TangentMode.Linear
                    };

                    var times = this._gltf.Accessors[animationSampler.Input];
                    var values = this._gltf.Accessors[animationSampler.Output];

                    // Key times in seconds, one per keyframe; their count sets how many keys every
                    // curve of this channel gets.
                    var inputData = this.ConvertAccessorData<float>(times);

                    // Only translation, rotation and scale produce curves.
                    switch (channelTargetType) {
                        case glTFLoader2.Schema.AnimationChannelTarget.PathEnum.translation:
                        case glTFLoader2.Schema.AnimationChannelTarget.PathEnum.scale: {
                            // Output is read as a flat float list, with normalized integer
                            // components mapped to fractions, so it is indexed by component rather
                            // than by element.
                            var outputData = this.ConvertAccessorData<float>(values, rawData: true);
                            var keyFramesX = new UnityEngine.Keyframe[inputData.Count];
                            var keyFramesY = new UnityEngine.Keyframe[inputData.Count];
                            var keyFramesZ = new UnityEngine.Keyframe[inputData.Count];

                            // One keyframe per input time; the output must hold at least 3 floats
                            // per key, or 9 for cubic splines.
                            for (var i = 0; i < inputData.Count; i++) {
                                float valueX, valueY, valueZ, inTangentX, inTangentY, inTangentZ, outTangentX, outTangentY, outTangentZ;

                                if (animationSampler.Interpolation == glTFLoader2.Schema.AnimationSampler.InterpolationEnum.CUBICSPLINE) {
                                    // Cubic-spline output stores, per key, the in-tangent, the
                                    // value and the out-tangent as three consecutive VEC3s, 9
                                    // floats in all. Example: key 2 starts at 18, so X's
                                    // in-tangent is float 18, its value float 21 and its
                                    // out-tangent float 24.
                                    var iStride = i * 9;

                                    inTangentX = outputData[iStride];
                                    valueX = outputData[iStride + 3];
                                    outTangentX = outputData[iStride + 6];
                                    
                                    inTangentY = outputData[iStride + 1];
                                    valueY = outputData[iStride + 3 + 1];
                                    outTangentY = outputData[iStride + 6 + 1];
                                    
                                    inTangentZ = outputData[iStride + 2];
                                    valueZ = outputData[iStride + 3 + 2];
                                    outTangentZ = outputData[iStride + 6 + 2];
                                } else {
                                    // Linear and step output holds just the value, 3 floats per
                                    // key; tangents are zero here and recomputed later by
                                    // SetTangents.
                                    var iStride = i * 3;
                                    inTangentX = 0f;
                                    valueX = outputData[iStride];
                                    outTangentX = 0f;
                                    inTangentY = 0f;
                                    valueY = outputData[iStride + 1];
                                    outTangentY = 0f;
                                    inTangentZ = 0f;
                                    valueZ = outputData[iStride + 2];
                                    outTangentZ = 0f;
                                }

                                // Translations get the same treatment as node positions: they are
                                // multiplied by ScaleFactor and X is negated to mirror the
                                // right-handed source. Scale keys are left unscaled and
                                // unmirrored.
                                if (channelTargetType == glTFLoader2.Schema.AnimationChannelTarget.PathEnum.translation) {
                                    valueX *= this.AssetLoaderContext.Options.ScaleFactor;
                                    valueY *= this.AssetLoaderContext.Options.ScaleFactor;
                                    valueZ *= this.AssetLoaderContext.Options.ScaleFactor;
                                    // Tangents are slopes of the value, so they are scaled and
                                    // sign-flipped exactly like it. Example: ScaleFactor 0.01 and
                                    // X value 150 give 1.5, then -1.5.
                                    inTangentX *= this.AssetLoaderContext.Options.ScaleFactor;
                                    outTangentX *= this.AssetLoaderContext.Options.ScaleFactor;
                                    inTangentY *= this.AssetLoaderContext.Options.ScaleFactor;
                                    outTangentY *= this.AssetLoaderContext.Options.ScaleFactor;
                                    inTangentZ *= this.AssetLoaderContext.Options.ScaleFactor;
                                    outTangentZ *= this.AssetLoaderContext.Options.ScaleFactor;
                                    valueX = -valueX;
                                    inTangentX = -inTangentX;
                                    outTangentX = -outTangentX;
                                }

                                // All three axis curves share the same key time.
                                var time = inputData[i];
                                keyFramesX[i].value = valueX;
                                keyFramesX[i].inTangent = inTangentX;
                                keyFramesX[i].outTangent = outTangentX;
                                keyFramesX[i].time = time;
                                keyFramesY[i].value = valueY;
                                keyFramesY[i].inTangent = inTangentY;
                                keyFramesY[i].outTangent = outTangentY;
                                keyFramesY[i].time = time;
                                keyFramesZ[i].value = valueZ;
                                keyFramesZ[i].inTangent = inTangentZ;
                                keyFramesZ[i].outTangent = outTangentZ;
                                keyFramesZ[i].time = time;
                            }

                            GltfAnimationCurve curveX, curveY, curveZ;

                            // Property names are the Unity transform fields each curve drives.
                            if (channelTargetType == glTFLoader2.Schema.AnimationChannelTarget.PathEnum.translation) {
                                curveX = new GltfAnimationCurve { Property = "localPosition.x", KeyFrames = keyFramesX, TangentMode = tangentMode };
                                curveY = new GltfAnimationCurve { Property = "localPosition.y", KeyFrames = keyFramesY, TangentMode = tangentMode };
                                curveZ = new GltfAnimationCurve { Property = "localPosition.z", KeyFrames = keyFramesZ, TangentMode = tangentMode };
                            } else {
                                curveX = new GltfAnimationCurve { Property = "localScale.x", KeyFrames = keyFramesX, TangentMode = tangentMode };
                                curveY = new GltfAnimationCurve { Property = "localScale.y", KeyFrames = keyFramesY, TangentMode = tangentMode };
                                curveZ = new GltfAnimationCurve { Property = "localScale.z", KeyFrames = keyFramesZ, TangentMode = tangentMode };
                            }

                            // Each curve is registered under its own property name; AddCurve fixes
                            // tangents first unless they came from the file.
                            AddCurve(animationCurveBinding, curveX.Property, curveX);
                            AddCurve(animationCurveBinding, curveY.Property, curveY);
                            AddCurve(animationCurveBinding, curveZ.Property, curveZ);
                        }
                            break;
                        // Rotation keys stay quaternions, kept as four separate component curves
                        // rather than converted to angles.
                        case glTFLoader2.Schema.AnimationChannelTarget.PathEnum.rotation: {
                            var outputData = this.ConvertAccessorData<float>(values, rawData: true);
                            var keyFramesX = new UnityEngine.Keyframe[inputData.Count];
                            var keyFramesY = new UnityEngine.Keyframe[inputData.Count];
                            var keyFramesZ = new UnityEngine.Keyframe[inputData.Count];
                            var keyFramesW = new UnityEngine.Keyframe[inputData.Count];

                            for (var i = 0; i < inputData.Count; i++) {
                                float valueX, valueY, valueZ, valueW, inTangentX, inTangentY, inTangentZ, inTangentW, outTangentX, outTangentY, outTangentZ, outTangentW;

                                if (animationSampler.Interpolation == glTFLoader2.Schema.AnimationSampler.InterpolationEnum.CUBICSPLINE) {
                                    // Cubic-spline rotation output is in-tangent, value and
                                    // out-tangent as three VEC4s, 12 floats per key. Example: key
                                    // 1 starts at 12, so W's value is float 12 + 4 + 3 = 19.
                                    int iStride = i * 12;

                                    inTangentX = outputData[iStride];
                                    valueX = outputData[iStride + 4];
                                    outTangentX = outputData[iStride + 8];
                                    
                                    inTangentY = outputData[iStride + 1];
                                    valueY = outputData[iStride + 4 + 1];
                                    outTangentY = outputData[iStride + 8 + 1];
                                    
                                    inTangentZ = outputData[iStride + 2];
                                    valueZ = outputData[iStride + 4 + 2];
                                    outTangentZ = outputData[iStride + 8 + 2];
                                    
                                    inTangentW = outputData[iStride + 3];
                                    valueW = outputData[iStride + 4 + 3];
                                    outTangentW = outputData[iStride + 8 + 3];
                                } else {
                                    // Linear and step rotation output is one XYZW quaternion per
                                    // key, 4 floats.
                                    var iStride = i * 4;
                                    
                                    inTangentX = 0f;
                                    valueX = outputData[iStride];
                                    outTangentX = 0f;
                                    
                                    inTangentY = 0f;
                                    valueY = outputData[iStride + 1];
                                    outTangentY = 0f;
                                    
                                    inTangentZ = 0f;
                                    valueZ = outputData[iStride + 2];
                                    outTangentZ = 0f;
                                    
                                    inTangentW = 0f;
                                    valueW = outputData[iStride + 3];
                                    outTangentW = 0f;
                                }

                                // Mirroring the X axis turns a quaternion (x, y, z, w) into (x,
                                // -y, -z, w), so Y, Z and their tangents are negated while X and W
                                // stay.
                                valueY = -valueY;
                                inTangentY = -inTangentY;
                                valueZ = -valueZ;
                                inTangentZ = -inTangentZ;
                                outTangentY = -outTangentY;
                                outTangentZ = -outTangentZ;

                                var time = inputData[i];
                                keyFramesX[i].value = valueX;
                                keyFramesX[i].inTangent = inTangentX;
                                keyFramesX[i].outTangent = outTangentX;
                                keyFramesX[i].time = time;
                                keyFramesY[i].value = valueY;
                                keyFramesY[i].inTangent = inTangentY;
                                keyFramesY[i].outTangent = outTangentY;
                                keyFramesY[i].time = time;
                                keyFramesZ[i].value = valueZ;
                                keyFramesZ[i].inTangent = inTangentZ;
                                keyFramesZ[i].outTangent = outTangentZ;
                                keyFramesZ[i].time = time;
                                keyFramesW[i].value = valueW;
                                keyFramesW[i].inTangent = inTangentW;
                                keyFramesW[i].outTangent = outTangentW;
                                keyFramesW[i].time = time;
                            }

                            // The four curves share times and tangent mode, so the component
                            // curves stay key-aligned.
                            var curveX = new GltfAnimationCurve { Property = "localRotation.x", KeyFrames = keyFramesX, TangentMode = tangentMode };
                            var curveY = new GltfAnimationCurve { Property = "localRotation.y", KeyFrames = keyFramesY, TangentMode = tangentMode };
                            var curveZ = new GltfAnimationCurve { Property = "localRotation.z", KeyFrames = keyFramesZ, TangentMode = tangentMode };
                            var curveW = new GltfAnimationCurve { Property = "localRotation.w", KeyFrames = keyFramesW, TangentMode = tangentMode };
                            AddCurve(animationCurveBinding, curveX.Property, curveX);
                            AddCurve(animationCurveBinding, curveY.Property, curveY);
                            AddCurve(animationCurveBinding, curveZ.Property, curveZ);
                            AddCurve(animationCurveBinding, curveW.Property, curveW);
                        }
                            break;
                        // Other paths, such as morph weights, are read but produce no curves; the
                        // empty binding is still added below.
                        default:
                            this.ConvertAccessorData<float>(values);
                            break;
                    }

                    animation.AnimationCurveBindings.Add(animationCurveBinding);
                }
            }

            return animation;
        }

        /// <summary>
        /// Stores a curve on the binding under its property name. Cubic-spline curves keep the
        /// tangents read from the file, and all others get theirs from SetTangents. Dictionary.Add
        /// throws if the same property is added twice to one binding.
        /// </summary>
        private static void AddCurve(TriLibCore.Interfaces.GenericAnimationCurveBinding animationCurveBinding, string property, GltfAnimationCurve animationCurve) {
            if (animationCurve.TangentMode != TriLibCore.General.TangentMode.Editable) {
                animationCurve.SetTangents();
            }

            animationCurveBinding.AnimationCurvesDictionary.Add(property, animationCurve);
        }

        /// <summary>
        /// Clamp and mirrored repeat map directly; any other value, including plain repeat, becomes
        /// Repeat.
        /// </summary>
        private static UnityEngine.TextureWrapMode ConvertWrapMode(glTFLoader2.Schema.Sampler.WrapSEnum wrapMode) {
            return wrapMode switch {
                glTFLoader2.Schema.Sampler.WrapSEnum.CLAMP_TO_EDGE => UnityEngine.TextureWrapMode.Clamp,
                glTFLoader2.Schema.Sampler.WrapSEnum.MIRRORED_REPEAT => UnityEngine.TextureWrapMode.Mirror,
                _ => UnityEngine.TextureWrapMode.Repeat
            };
        }

        /// <summary>
        /// Builds a grouping model for one scene, with unit scale and default position and
        /// rotation. Its children are the scene's root nodes, converted recursively. A scene
        /// without a node list yields a model with no children.
        /// </summary>
        private GltfModel ConvertScene(int sceneIndex) {
            var scene = this._gltf.Scenes[sceneIndex];

            var model = new GltfModel {
                Name = scene.Name,
                LocalScale = UnityEngine.Vector3.one
            };

            if (scene.Nodes != null) {
                model.Children = new TriLibCore.Interfaces.IModel[scene.Nodes.Length];

                for (var childrenIndex = 0; childrenIndex < scene.Nodes.Length; childrenIndex++) {
                    var nodeIndex = scene.Nodes[childrenIndex];
                    // ConvertModel adds each node to _models with Dictionary.Add, which throws
                    // when a node is reached a second time, for example from two scenes.
                    model.Children[childrenIndex] = this.ConvertModel(nodeIndex);
                }
            }

            return model;
        }

        /// <summary>
        /// Adds a converted texture to a material under the given property name. An index outside
        /// the converted range, or any index when no textures were converted, is logged and
        /// skipped, leaving the property unset.
        /// </summary>
        private void ConvertTexture(int textureIndex, GltfMaterial gltfMaterial, string propertyName) {
            if (this._textures != null && textureIndex >= 0 && textureIndex <= this._textures.Length - 1) {
                gltfMaterial.AddProperty(propertyName, this._textures[textureIndex]);
                return;
            }

            this.WriteLog($"Invalid texture index: {textureIndex}");
        }

        /// <summary>
        /// Resolves buffer data for glTFLoader2. A null name means the buffer has no URI, which is
        /// the GLB binary chunk: the first request rewinds the source stream and extracts it, and
        /// later requests reuse the copy in _buffersData[0]. Any other name is percent-unescaped
        /// and read whole through ReadExternalFile.
        /// </summary>
        private byte[] ExternalReferenceSolver(string filename) {
            if (filename == null) {
                // Slot 0 is still null while buffer 0 itself is loading, which is when the chunk
                // must come from the stream.
                if (this._buffersData[0] == null) {
                    // LoadModel has already read through the stream, so it is rewound before the
                    // binary chunk is extracted.
                    this._stream.Seek(0, System.IO.SeekOrigin.Begin);
                    return glTFLoader2.Interface.LoadBinaryBuffer(this._stream);
                }

                return this._buffersData[0];
            }

            using var stream = this.ReadExternalFile(System.Uri.UnescapeDataString(filename));
            // The array is sized from the stream's Length, so the returned stream must report its
            // length; ReadFully then fills the array completely.
            byte[] data = new byte[stream.Length];
            ICSharpCode.SharpZipLib.Core.StreamUtils.ReadFully(stream, data);
            return data;
        }

        /// <summary>
        /// Converts one glTF node and, recursively, its children into models, records each in
        /// _models under its node index and returns it. The local transform comes from the node's
        /// matrix when ShouldSerializeMatrix reports one, otherwise from its translation, rotation
        /// and scale. Position and rotation are converted to left-handed form, and position is also
        /// multiplied by ScaleFactor.
        /// </summary>
        private TriLibCore.Interfaces.IModel ConvertModel(int nodeIndex) {
            var gltfNode = this._gltf.Nodes[nodeIndex];
            UnityEngine.Vector3 localPosition, localScale;
            UnityEngine.Quaternion localRotation;

            // A matrix is decomposed into position, rotation and scale, so both node forms end up
            // in the same TRS fields.
            if (gltfNode.ShouldSerializeMatrix()) {
                var matrix = ConvertMatrix(gltfNode.Matrix);
                localPosition = this.TransformVector(matrix.GetMatrixPosition());
                localRotation = this.TransformQuaternion(matrix.GetMatrixRotation());
                // Scale is left as it is, neither scaled nor mirrored.
                localScale = matrix.GetMatrixScale();
            } else {
                localPosition = this.TransformVector(ConvertVector(gltfNode.Translation));
                localRotation = this.TransformQuaternion(ConvertRotation(gltfNode.Rotation));
                localScale = ConvertVector(gltfNode.Scale);
            }

            var model = new GltfModel {
                Name = gltfNode.Name,
                LocalPosition = localPosition,
                LocalRotation = localRotation,
                LocalScale = localScale
            };

            if (gltfNode.Mesh.HasValue) {
                // Each mesh reference converts the mesh again, so two nodes sharing a mesh get
                // separate geometry groups.
                var geometryGroup = this.ConvertGeometryGroup(gltfNode.Mesh.Value);
                model.GeometryGroup = geometryGroup;
                var geometries = geometryGroup.Geometries;

                if (this._materials != null) {
                    // Materials are aligned with geometries by position, so entry i belongs to
                    // geometry i, and a MaterialIndex outside the material list leaves that entry
                    // null. Example: material indices 1 and 5 with three materials give [material
                    // 1, null].
                    if (geometries.Count > 0) {
                        var materials = new TriLibCore.Interfaces.IMaterial[geometries.Count];

                        for (var geometryIndex = 0; geometryIndex < geometries.Count; geometryIndex++) {
                            var materialIndex = geometries[geometryIndex].MaterialIndex;

                            if (materialIndex >= 0 && materialIndex < this._materials.Length) {
                                materials[geometryIndex] = this._materials[materialIndex];
                            }
                        }

                        model.Materials = materials;
                    }
                }
            }

            // Unnamed nodes take their index as name, so node 7 is named 7.
            if (model.Name == null) {
                model.Name = nodeIndex.ToString();
            }

            // Children are converted depth-first before this node is registered, so a child always
            // enters _models before its parent.
            if (gltfNode.Children != null) {
                model.Children = new TriLibCore.Interfaces.IModel[gltfNode.Children.Length];

                for (var nodeChildrenIndex = 0; nodeChildrenIndex < gltfNode.Children.Length; nodeChildrenIndex++) {
                    model.Children[nodeChildrenIndex] = this.ConvertModel(gltfNode.Children[nodeChildrenIndex]);
                }
            }
            
            // Add throws on a node index already present, which happens when the same node is
            // reached twice.
            this._models.Add(nodeIndex, model);
            return model;
        }

        /// <summary>
        /// Copies the 16 glTF matrix floats into a Unity matrix by flat index. Both are
        /// column-major, because Unity's single-index accessor reads index as row + column * 4, so
        /// elements 12, 13 and 14 land in the translation column just as in glTF.
        /// </summary>
        private static UnityEngine.Matrix4x4 ConvertMatrix(float[] nodeMatrix) {
            return new UnityEngine.Matrix4x4 {
                [0] = nodeMatrix[0],
                [1] = nodeMatrix[1],
                [2] = nodeMatrix[2],
                [3] = nodeMatrix[3],
                [4] = nodeMatrix[4],
                [5] = nodeMatrix[5],
                [6] = nodeMatrix[6],
                [7] = nodeMatrix[7],
                [8] = nodeMatrix[8],
                [9] = nodeMatrix[9],
                [10] = nodeMatrix[10],
                [11] = nodeMatrix[11],
                [12] = nodeMatrix[12],
                [13] = nodeMatrix[13],
                [14] = nodeMatrix[14],
                [15] = nodeMatrix[15]
            };
        }

        /// <summary>
        /// Reads every element of an accessor into a list of T, choosing the conversion from both T
        /// and the accessor type. SCALAR becomes float or int, VEC2 Vector2, VEC3 Vector3 or Color,
        /// VEC4 int[4], Color, Quaternion or Vector4, and any other type a Matrix4x4. rawData skips
        /// all that and returns each component as a separate float. invertY flips the second VEC2
        /// component, and convertHand mirrors vectors, rotations and matrices into left-handed
        /// form. An accessor without a buffer view yields an empty list.
        /// </summary>
        private System.Collections.Generic.IList<T> ConvertAccessorData<T>(glTFLoader2.Schema.Accessor accessor, bool invertY = false, bool convertHand = false, bool rawData = false) {
            var isIntArray = typeof(T) == typeof(int[]);
            var isColor = typeof(T) == typeof(UnityEngine.Color);
            var isQuaternion = typeof(T) == typeof(UnityEngine.Quaternion);
            var isFloat = typeof(T) == typeof(float);
            // Components per element for each accessor type; the matrix types count every cell,
            // e.g. MAT3 is 9 and MAT4, the fallback, 16.
            int valuesPerAccessor = accessor.Type switch {
                glTFLoader2.Schema.Accessor.TypeEnum.SCALAR => 1,
                glTFLoader2.Schema.Accessor.TypeEnum.VEC2 => 2,
                glTFLoader2.Schema.Accessor.TypeEnum.VEC3 => 3,
                glTFLoader2.Schema.Accessor.TypeEnum.VEC4 => 4,
                glTFLoader2.Schema.Accessor.TypeEnum.MAT2 => 4,
                glTFLoader2.Schema.Accessor.TypeEnum.MAT3 => 9,
                _ => 16
            };

            var result = new System.Collections.Generic.List<T>();

            if (accessor.BufferView.HasValue) {
                var bufferView = this._gltf.BufferViews[accessor.BufferView.Value];
                var bufferData = this._buffersData[bufferView.Buffer];
                // Start offset is the view's offset plus the accessor's offset within it.
                var index = accessor.ByteOffset + bufferView.ByteOffset;
                // An element's byte size is component count times component size, e.g. a float
                // VEC3 is 3 * 4 = 12 bytes.
                var elementSize = valuesPerAccessor * GetComponentSize(accessor.ComponentType);
                // Without a declared stride, elements sit back to back.
                var elementStep = bufferView.ByteStride ?? elementSize;

                // The last element must end inside the buffer, and the sum is computed in long so
                // large counts or strides cannot wrap around. Example: index 8, count 10, step 16
                // and element size 12 need 8 + 9 * 16 + 12 = 164 bytes. Negative offsets or counts
                // and a non-positive step are rejected too.
                if (bufferData == null || accessor.Count < 0 || accessor.ByteOffset < 0 || bufferView.ByteOffset < 0 || index < 0 || elementStep <= 0 ||
                    accessor.Count > 0 && (long)index + (long)(accessor.Count - 1) * elementStep + elementSize > bufferData.Length) {
                    throw new System.IO.InvalidDataException("Accessor data exceeds the bounds of its buffer.");
                }

                // Raw output holds one float per component, so its size is count times components;
                // the product is computed in long and checked against int.MaxValue before sizing
                // the list.
                var capacity = rawData ? (long)accessor.Count * valuesPerAccessor : accessor.Count;

                if (capacity > int.MaxValue) {
                    throw new System.IO.InvalidDataException("Accessor data exceeds the bounds of its buffer.");
                }

                result.Capacity = (int)capacity;

                if (rawData) {
                    for (var elementIndex = 0; elementIndex < accessor.Count; elementIndex++) {
                        // start marks the element's first byte, so the stride step below can skip
                        // any padding after the components read.
                        var start = index;

                        for (var valueIndex = 0; valueIndex < valuesPerAccessor; valueIndex++) {
                            // Components are read as floats whatever their stored type;
                            // ReadAccessorElement turns normalized integer types into fractions.
                            result.Add((T)(object)this.ReadAccessorElement<float>(bufferData, accessor, ref index, valueIndex));
                        }

                        // With a stride, the cursor moves to the next element's start by
                        // subtracting the bytes already consumed from the stride. Example: stride
                        // 16 after a 12-byte float VEC3 adds 4 more.
                        if (bufferView.ByteStride.HasValue) {
                            index += bufferView.ByteStride.Value - (index - start);
                        }
                    }
                } else {
                    for (var elementIndex = 0; elementIndex < accessor.Count; elementIndex++) {
                        var start = index;

                        switch (accessor.Type) {
                            case glTFLoader2.Schema.Accessor.TypeEnum.SCALAR:
                                // Scalars become floats when T is float or the data is stored as
                                // float; otherwise they are read as whole integers, as for index
                                // lists.
                                if (isFloat || accessor.ComponentType == glTFLoader2.Schema.Accessor.ComponentTypeEnum.FLOAT) {
                                    result.Add((T)(object)this.ReadAccessorElement<float>(bufferData, accessor, ref index, 0));
                                } else {
                                    result.Add((T)(object)this.ReadAccessorElement<int>(bufferData, accessor, ref index, 0));
                                }

                                break;
                            case glTFLoader2.Schema.Accessor.TypeEnum.VEC2: {
                                var x = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 0);
                                var y = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 1);

                                // Flips V to the other vertical texture origin, e.g. 0.25 becomes
                                // 0.75.
                                if (invertY) {
                                    y = 1f - y;
                                }

                                UnityEngine.Vector2 vector2 = new UnityEngine.Vector2(x, y);
                                result.Add((T)(object)vector2);
                                break;
                            }
                            case glTFLoader2.Schema.Accessor.TypeEnum.VEC3: {
                                var x = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 0);
                                var y = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 1);
                                var z = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 2);

                                // A three-component colour gets full alpha.
                                if (isColor) {
                                    UnityEngine.Color color = new UnityEngine.Color(x, y, z, 1);
                                    result.Add((T)(object)color);
                                } else {
                                    var vector3 = new UnityEngine.Vector3(x, y, z);

                                    // Only the handedness change is applied here; ScaleFactor is
                                    // not.
                                    if (convertHand) {
                                        vector3 = TriLibCore.Utils.RightHandToLeftHandConverter.ConvertPoint(vector3);
                                    }

                                    result.Add((T)(object)vector3);
                                }

                                break;
                            }
                            case glTFLoader2.Schema.Accessor.TypeEnum.VEC4:
                                // Requests for int[] read four integer components and return them
                                // as one array per element, as used for joint indices.
                                if (isIntArray) {
                                    var x = this.ReadAccessorElement<int>(bufferData, accessor, ref index, 0);
                                    var y = this.ReadAccessorElement<int>(bufferData, accessor, ref index, 1);
                                    var z = this.ReadAccessorElement<int>(bufferData, accessor, ref index, 2);
                                    var w = this.ReadAccessorElement<int>(bufferData, accessor, ref index, 3);

                                    if (isFloat) {
                                        result.Add((T)(object)x);
                                        result.Add((T)(object)y);
                                        result.Add((T)(object)z);
                                        result.Add((T)(object)w);
                                    } else {
                                        result.Add((T)(object)new[] { x, y, z, w });
                                    }
                                } else {
                                    var x = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 0);
                                    var y = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 1);
                                    var z = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 2);
                                    var w = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 3);

                                    if (isColor) {
                                        var color = new UnityEngine.Color(x, y, z, w);
                                        result.Add((T)(object)color);
                                    } else if (isQuaternion) {
                                        var quaternion = new UnityEngine.Quaternion(x, y, z, w);

                                        if (convertHand) {
                                            quaternion = TriLibCore.Utils.RightHandToLeftHandConverter.ConvertRotation(quaternion);
                                        }

                                        result.Add((T)(object)quaternion);
                                    } else {
                                        var vector4 = new UnityEngine.Vector4(x, y, z, w);

                                        if (convertHand) {
                                            vector4 = TriLibCore.Utils.RightHandToLeftHandConverter.ConvertRotation(vector4);
                                        }

                                        result.Add((T)(object)vector4);
                                    }
                                }

                                break;
                            // Any other type is read as 16 floats in column-major order; the names
                            // give row, then column, so m10 is row 1 of column 0.
                            default: {
                                var m00 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 0);
                                var m10 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 1);
                                var m20 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 2);
                                var m30 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 3);

                                var m01 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 4);
                                var m11 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 5);
                                var m21 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 6);
                                var m31 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 7);

                                var m02 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 8);
                                var m12 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 9);
                                var m22 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 10);
                                var m32 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 11);

                                var m03 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 12);
                                var m13 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 13);
                                var m23 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 14);
                                var m33 = this.ReadAccessorElement<float>(bufferData, accessor, ref index, 15);

                                var matrix = ConvertMatrix(new[] {
                                    m00, m10, m20, m30,
                                    m01, m11, m21, m31,
                                    m02, m12, m22, m32,
                                    m03, m13, m23, m33
                                });

                                // The matrix is not mirrored directly. It is split into
                                // translation, rotation and scale, each is converted like a node
                                // transform (translation also scaled by ScaleFactor), and the
                                // parts are recombined, so any shear in the source matrix is not
                                // kept.
                                if (convertHand) {
                                    var position = this.TransformVector(matrix.GetMatrixPosition());
                                    var rotation = this.TransformQuaternion(matrix.GetMatrixRotation());
                                    var scale = matrix.GetMatrixScale();
                                    matrix = UnityEngine.Matrix4x4.TRS(position, rotation, scale);
                                }

                                result.Add((T)(object)matrix);
                                break;
                            }
                        }

                        // Same stride step as in the raw path: skip whatever remains of the stride
                        // after the bytes consumed.
                        if (bufferView.ByteStride.HasValue) {
                            index += bufferView.ByteStride.Value - (index - start);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Byte size of one component: 1 for byte types, 2 for short types and 4 for everything
        /// else, which covers UNSIGNED_INT and FLOAT.
        /// </summary>
        private static int GetComponentSize(glTFLoader2.Schema.Accessor.ComponentTypeEnum componentType) {
            switch (componentType) {
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.BYTE:
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.UNSIGNED_BYTE:
                    return 1;
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.SHORT:
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.UNSIGNED_SHORT:
                    return 2;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Reads one component at index, advances index past it, and returns it as float or int.
        /// For float requests, integer types are treated as normalized: unsigned values are divided
        /// by their maximum, and signed ones by their positive maximum with a floor of -1. The
        /// result is then clamped to the accessor's min and max for this component when those are
        /// present.
        /// </summary>
        private T ReadAccessorElement<T>(byte[] bufferData, glTFLoader2.Schema.Accessor accessor, ref int index, int componentIndex) where T : struct {
            var isFloat = typeof(T) == typeof(float);
            object value;

            switch (accessor.ComponentType) {
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.BYTE:
                    if (isFloat) {
                        // Signed normalization: -128 / 127 is about -1.008, so the floor makes the
                        // smallest value exactly -1, while 127 gives 1.
                        value = System.Math.Max((float)(sbyte)bufferData[index] / sbyte.MaxValue, -1.0f);
                    } else {
                        value = (int)(sbyte)bufferData[index];
                    }

                    index += 1;
                    break;
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.UNSIGNED_BYTE:
                    if (isFloat) {
                        // Unsigned normalization, e.g. 51 / 255 = 0.2.
                        value = (float)bufferData[index] / byte.MaxValue;
                    } else {
                        value = (int)bufferData[index];
                    }

                    index += 1;
                    break;
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.SHORT:
                    if (isFloat) {
                        value = System.Math.Max((float)System.BitConverter.ToInt16(bufferData, index) / short.MaxValue, -1.0f);
                    } else {
                        value = (int)System.BitConverter.ToInt16(bufferData, index);
                    }

                    index += 2;
                    break;
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.UNSIGNED_SHORT:
                    if (isFloat) {
                        value = (float)System.BitConverter.ToUInt16(bufferData, index) / ushort.MaxValue;
                    } else {
                        value = (int)System.BitConverter.ToUInt16(bufferData, index);
                    }

                    index += 2;
                    break;
                case glTFLoader2.Schema.Accessor.ComponentTypeEnum.UNSIGNED_INT:
                    if (isFloat) {
                        value = (float)System.BitConverter.ToUInt32(bufferData, index) / uint.MaxValue;
                    } else {
                        value = (int)System.BitConverter.ToUInt32(bufferData, index);
                    }

                    index += 4;
                    break;
                // The remaining type is FLOAT, read as a 32-bit IEEE value in the machine's byte
                // order.
                default:
                    value = System.BitConverter.ToSingle(bufferData, index);
                    index += 4;
                    break;
            }

            // componentIndex selects the bound for this component; in rawData reads it runs up to
            // the element's component count, so min and max must list that many entries.
            if (accessor.ShouldSerializeMin()) {
                if (isFloat) {
                    value = UnityEngine.Mathf.Max((float)value, accessor.Min[componentIndex]);
                } else {
                    value = UnityEngine.Mathf.Max((int)value, (int)accessor.Min[componentIndex]);
                }
            }

            if (accessor.ShouldSerializeMax()) {
                if (isFloat) {
                    value = UnityEngine.Mathf.Min((float)value, accessor.Max[componentIndex]);
                } else {
                    value = UnityEngine.Mathf.Min((int)value, (int)accessor.Max[componentIndex]);
                }
            }

            return (T)value;
        }

        /// <summary>
        /// Builds one geometry group from all primitives of a mesh. All primitives append to shared
        /// attribute lists, and vertexBaseIndex records where each primitive's vertices begin so
        /// its indices and bone weights can be offset into those lists. Primitives with the same
        /// material merge into one geometry, whose indices are vertex-data slots rather than raw
        /// vertex numbers.
        /// </summary>
        private TriLibCore.Interfaces.IGeometryGroup ConvertGeometryGroup(int meshIndex) {
            var mesh = this._gltf.Meshes[meshIndex];
            var vertices = new System.Collections.Generic.List<UnityEngine.Vector3>();
            var normalsList = new System.Collections.Generic.List<UnityEngine.Vector3>();
            var uvsList = new System.Collections.Generic.List<UnityEngine.Vector2>();
            var uvsList2 = new System.Collections.Generic.List<UnityEngine.Vector2>();
            var uvsList3 = new System.Collections.Generic.List<UnityEngine.Vector2>();
            var uvsList4 = new System.Collections.Generic.List<UnityEngine.Vector2>();
            var colorsList = new System.Collections.Generic.List<UnityEngine.Color>();
            System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<TriLibCore.General.BoneWeight1>> boneWeights = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<TriLibCore.General.BoneWeight1>>();

            var geometryGroup = new GltfGeometryGroup {
                Name = mesh.Name,
                Vertices = vertices,
                NormalsList = normalsList,
                UVsList = uvsList,
                UVsList2 = uvsList2,
                UVsList3 = uvsList3,
                UVsList4 = uvsList4,
                ColorsList = colorsList,
                BoneWeightsDictionary = boneWeights
            };

            for (var primitiveIndex = 0; primitiveIndex < mesh.Primitives.Length; primitiveIndex++) {
                var primitive = mesh.Primitives[primitiveIndex];
                // Offset of this primitive's first vertex in the shared lists, e.g. 100 when
                // earlier primitives added 100 positions.
                var vertexBaseIndex = vertices.Count;

                if (primitive.Attributes.TryGetValue("POSITION", out var positionAccessorIndex)) {
                    var accessor = this._gltf.Accessors[positionAccessorIndex];
                    vertices.AddRange(this.ConvertAccessorData<UnityEngine.Vector3>(accessor, convertHand: true));
                } else {
                    // Without positions there is nothing to index, so the primitive is dropped
                    // entirely and adds no geometry.
                    this.WriteLog("Primitive has no vertices");
                    continue;
                }

                // These flags record which attributes this primitive supplied; GetVertexDataIndex
                // uses -1 for the missing ones.
                var hasNormal = false;

                if (primitive.Attributes.TryGetValue("NORMAL", out var normalAccessorIndex)) {
                    var accessor = this._gltf.Accessors[normalAccessorIndex];
                    normalsList.AddRange(this.ConvertAccessorData<UnityEngine.Vector3>(accessor, convertHand: true));
                    hasNormal = true;
                }

                var hasUv0 = false;

                if (primitive.Attributes.TryGetValue("TEXCOORD_0", out var uv0AccessorIndex)) {
                    var accessor = this._gltf.Accessors[uv0AccessorIndex];
                    // UVs get their V flipped during the read.
                    uvsList.AddRange(this.ConvertAccessorData<UnityEngine.Vector2>(accessor, invertY: true));
                    hasUv0 = true;
                }

                var hasUv1 = false;

                if (primitive.Attributes.TryGetValue("TEXCOORD_1", out var uv1AccessorIndex)) {
                    var accessor = this._gltf.Accessors[uv1AccessorIndex];
                    uvsList2.AddRange(this.ConvertAccessorData<UnityEngine.Vector2>(accessor, invertY: true));
                    hasUv1 = true;
                }

                var hasUv2 = false;

                if (primitive.Attributes.TryGetValue("TEXCOORD_2", out var uv2AccessorIndex)) {
                    var accessor = this._gltf.Accessors[uv2AccessorIndex];
                    uvsList3.AddRange(this.ConvertAccessorData<UnityEngine.Vector2>(accessor, invertY: true));
                    hasUv2 = true;
                }

                var hasUv3 = false;

                if (primitive.Attributes.TryGetValue("TEXCOORD_3", out var uv3AccessorIndex)) {
                    var accessor = this._gltf.Accessors[uv3AccessorIndex];
                    uvsList4.AddRange(this.ConvertAccessorData<UnityEngine.Vector2>(accessor, invertY: true));
                    hasUv3 = true;
                }

                var hasColor = false;

                if (primitive.Attributes.TryGetValue("COLOR_0", out var colorAccessorIndex)) {
                    var accessor = this._gltf.Accessors[colorAccessorIndex];
                    // Colour values are kept as read; VEC3 colours receive alpha 1 inside
                    // ConvertAccessorData.
                    colorsList.AddRange(this.ConvertAccessorData<UnityEngine.Color>(accessor));
                    hasColor = true;
                }

                // Skinning data is read only when both joints and weights exist.
                if (primitive.Attributes.TryGetValue("JOINTS_0", out var jointsAccessorIndex) && primitive.Attributes.TryGetValue("WEIGHTS_0", out var weightsAccessorIndex)) {
                    var jointsAccessor = this._gltf.Accessors[jointsAccessorIndex];
                    var joints = this.ConvertAccessorData<int[]>(jointsAccessor);
                    var weightsAccessor = this._gltf.Accessors[weightsAccessorIndex];
                    var weights = this.ConvertAccessorData<UnityEngine.Vector4>(weightsAccessor);

                    // Each vertex gets exactly four influences, stored under its position in the
                    // shared vertex list; e.g. vertex 3 of a primitive starting at 100 is stored
                    // under 103. Joint values are copied unchanged.
                    for (var vertexIndex = 0; vertexIndex < joints.Count; vertexIndex++) {
                        var boneWeightList = new TriLibCore.General.BoneWeight1[4];

                        for (var boneIndex = 0; boneIndex < 4; boneIndex++) {
                            var boneWeight = new TriLibCore.General.BoneWeight1 {
                                Index = joints[vertexIndex][boneIndex],
                                Weight = weights[vertexIndex][boneIndex]
                            };

                            boneWeightList[boneIndex] = boneWeight;
                        }

                        boneWeights[vertexBaseIndex + vertexIndex] = boneWeightList;
                    }
                }

                // Primitives without a material use material 0; geometries are shared per
                // material, so this may return one that already holds earlier primitives.
                var geometry = GetGeometry(geometryGroup, primitive.Material ?? 0, primitiveIndex);
                // Without an index accessor, each of this primitive's own vertices is used once in
                // order, hence the count of vertices it just added.
                var indices = this.ParseIndices(primitive, vertices.Count - vertexBaseIndex);

                // Only triangle lists are converted; other modes are logged and add no indices,
                // though the geometry fetched above still exists.
                switch (primitive.Mode) {
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.LINES:
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.LINE_LOOP:
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.LINE_STRIP:
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.POINTS:
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.TRIANGLE_STRIP:
                    case glTFLoader2.Schema.MeshPrimitive.ModeEnum.TRIANGLE_FAN:
                        this.WriteLog($"Unsupported primitive mode:{primitive.Mode}");
                        break;
                    default: {
                        var convertedIndices = new int[indices.Count];
                        // Created on first use and kept across primitives sharing this geometry,
                        // so identical vertex data keep one slot.
                        geometry.VertexData = geometry.VertexData ?? new System.Collections.Generic.Dictionary<TriLibCore.General.VertexData, int>(indices.Count);

                        for (var index = 0; index < indices.Count; index++) {
                            var vertexDataIndex = GetVertexDataIndex(indices[index], geometryGroup, geometry, vertexBaseIndex, hasNormal, hasUv0, hasUv1, hasUv2, hasUv3, hasColor);
                            // Indices are written in reverse order, which reverses every
                            // triangle's winding to match the mirrored axis. Example: [0, 1, 2, 3,
                            // 4, 5] becomes [5, 4, 3, 2, 1, 0], giving triangles (5, 4, 3) and (2,
                            // 1, 0).
                            convertedIndices[indices.Count - index - 1] = vertexDataIndex;
                        }

                        // A geometry already used by an earlier primitive gets the new indices
                        // appended after its existing ones.
                        geometry.Indices = geometry.Indices == null ? convertedIndices : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(geometry.Indices, convertedIndices));
                    }

                        break;
                }
            }

            // Weights are limited only when some primitive supplied skinning data.
            if (boneWeights.Count > 0) {
                TriLibCore.Utils.BoneWeightLimiter.ProcessGeometryGroup(geometryGroup);
            }

            return geometryGroup;
        }

        /// <summary>
        /// Maps one primitive-local index to a slot in the geometry's vertex data. The key gives
        /// the shared-list position for each attribute, or -1 where the primitive lacks it. A key
        /// already present returns its slot, and a new one gets the next slot in order. Example: in
        /// an empty map the first key gets slot 0 and the second slot 1, and repeating the first
        /// vertex returns 0 again.
        /// </summary>
        private static int GetVertexDataIndex(int index, GltfGeometryGroup geometryGroup, TriLibCore.Interfaces.GenericGeometry geometry, int vertexBaseIndex, bool hasNormal, bool hasUv0, bool hasUv1,
            bool hasUv2, bool hasUv3, bool hasColor) {
            var referenceIndex = vertexBaseIndex + index;

            var vertexData = new TriLibCore.General.VertexData(referenceIndex,
                hasNormal ? referenceIndex : -1,
                hasUv0 ? referenceIndex : -1,
                hasUv1 ? referenceIndex : -1,
                hasUv2 ? referenceIndex : -1,
                hasUv3 ? referenceIndex : -1,
                hasColor ? referenceIndex : -1);

            if (!geometry.VertexData.TryGetValue(vertexData, out var vertexDataIndex)) {
                vertexDataIndex = geometry.VertexData.Count;
                geometry.VertexData.Add(vertexData, vertexDataIndex);
            }

            return vertexDataIndex;
        }

        /// <summary>
        /// Returns the primitive's index list, local to the primitive; callers add vertexBaseIndex.
        /// </summary>
        private System.Collections.Generic.IList<int> ParseIndices(glTFLoader2.Schema.MeshPrimitive primitive, int vertexCount) {
            System.Collections.Generic.IList<int> indices;

            if (primitive.Indices.HasValue) {
                var accessor = this._gltf.Accessors[primitive.Indices.Value];
                indices = this.ConvertAccessorData<int>(accessor);
            } else {
                // Non-indexed primitives use vertices 0 to vertexCount - 1 in order, e.g. 6
                // vertices give 0 through 5, two triangles.
                indices = new int[vertexCount];

                for (var index = 0; index < vertexCount; index++) {
                    indices[index] = index;
                }
            }

            return indices;
        }

        /// <summary>
        /// Finds or creates the geometry for a material, keyed by material times 32767, so every
        /// primitive with the same material shares one geometry and its indices. Example: material
        /// 2 uses key 65534.
        /// </summary>
        private static TriLibCore.Interfaces.GenericGeometry GetGeometry(GltfGeometryGroup geometryGroup, int material, int index) {
            var geometryKey = material * 32767;

            if (!geometryGroup.GeometriesDictionary.TryGetValue(geometryKey, out var geometry)) {
                geometry = new TriLibCore.Interfaces.GenericGeometry {
                    MaterialIndex = material
                };

                geometryGroup.GeometriesDictionary.Add(geometryKey, geometry);
            }

            return (TriLibCore.Interfaces.GenericGeometry)geometry;
        }

        // ReSharper disable once ArrangeTypeMemberModifiers
        static UnityEngine.Quaternion ConvertRotation(float[] nodeRotation) {
            // glTF rotations are stored as x, y, z, w, the same order Unity's constructor takes;
            // no handedness change happens here.
            return new UnityEngine.Quaternion(nodeRotation[0], nodeRotation[1], nodeRotation[2], nodeRotation[3]);
        }

        // ReSharper disable once ArrangeTypeMemberModifiers
        static UnityEngine.Vector3 ConvertVector(float[] value) {
            // Reads the first three floats; longer arrays are accepted, and shorter ones throw.
            return new UnityEngine.Vector3(value[0], value[1], value[2]);
        }

        // ReSharper disable once ArrangeTypeMemberModifiers
        static UnityEngine.Color ConvertColor(float[] value) {
            // Three components mean an RGB colour with full alpha; otherwise the fourth value is
            // used as alpha.
            if (value.Length == 3) {
                return new UnityEngine.Color(value[0], value[1], value[2], 1f);
            }

            return new UnityEngine.Color(value[0], value[1], value[2], value[3]);
        }

        private UnityEngine.Vector3 TransformVector(UnityEngine.Vector3 vertex) {
            // Scales before converting, so node positions and decomposed matrices share the same
            // ScaleFactor and handedness change.
            return TriLibCore.Utils.RightHandToLeftHandConverter.ConvertPoint(vertex * this.AssetLoaderContext.Options.ScaleFactor);
        }

        private UnityEngine.Quaternion TransformQuaternion(UnityEngine.Quaternion quaternion) {
            // Rotations only change handedness; ScaleFactor does not apply to them.
            return TriLibCore.Utils.RightHandToLeftHandConverter.ConvertRotation(quaternion);
        }
    }
}

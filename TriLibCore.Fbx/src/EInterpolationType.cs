/*
 * Bit flags for key interpolation, each type a separate bit.
 */
namespace TriLibCore.Fbx
{
    public enum EInterpolationType
    {
        eInterpolationConstant = 0x00000002,
        eInterpolationLinear   = 0x00000004,
        eInterpolationCubic    = 0x00000008
    };
}

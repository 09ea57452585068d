/*
 * Bit flags for constant animation keys: standard is zero and next sets 0x100.
 */
namespace TriLibCore.Fbx
{
    public enum EConstantMode
    {
        eConstantStandard = 0x00000000,
        eConstantNext     = 0x00000100
    };
}

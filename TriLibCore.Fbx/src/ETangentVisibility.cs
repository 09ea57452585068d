/*
 * Bit flags for which tangents show; eTangentShowBoth is 0x100000 | 0x200000 = 0x300000.
 */
namespace TriLibCore.Fbx
{
    public enum ETangentVisibility
    {
        eTangentShowNone  = 0x00000000,
        eTangentShowLeft  = 0x00100000,
        eTangentShowRight = 0x00200000,
        eTangentShowBoth  = eTangentShowLeft | eTangentShowRight
    };
}

/*
 * Bit flags for key weighting sides; eWeightedAll combines both into 0x03000000.
 */
namespace TriLibCore.Fbx
{
    public enum EWeightedMode
    {
        eWeightedNone     = 0x00000000,
        eWeightedRight    = 0x01000000,
        eWeightedNextLeft = 0x02000000,
        eWeightedAll      = eWeightedRight | eWeightedNextLeft
    };
}

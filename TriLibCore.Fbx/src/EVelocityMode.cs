/*
 * Bit flags for key velocity sides; eVelocityAll combines both into 0x30000000.
 */
namespace TriLibCore.Fbx
{
    public enum EVelocityMode
    {
        eVelocityNone     = 0x00000000,
        eVelocityRight    = 0x10000000,
        eVelocityNextLeft = 0x20000000,
        eVelocityAll      = eVelocityRight | eVelocityNextLeft
    };
}

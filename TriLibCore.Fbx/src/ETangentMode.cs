/*
 * Bit flags for key tangent modes, where some values combine single flags.
 */
namespace TriLibCore.Fbx
{
    public enum ETangentMode
    {
        eTangentAuto                      = 0x00000100,
        eTangentTCB                       = 0x00000200,
        eTangentUser                      = 0x00000400,
        eTangentGenericBreak              = 0x00000800,
        /// <summary>
        /// The combined values OR single flags together, so eTangentBreak is 0x800 | 0x400 = 0xC00.
        /// </summary>
        eTangentBreak                     = eTangentGenericBreak | eTangentUser,
        eTangentAutoBreak                 = eTangentAuto | eTangentGenericBreak,
        eTangentGenericClamp              = 0x00001000,
        eTangentGenericTimeIndependent    = 0x00002000,
        /// <summary>
        /// This sets 0x2000 plus 0x4000, giving 0x6000.
        /// </summary>
        eTangentGenericClampProgressive   = eTangentGenericTimeIndependent | 0x00004000
    };
}

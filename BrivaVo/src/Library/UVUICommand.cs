/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// UV engage.
    /// </summary>
    public static class UVUICommand {
        /// <summary>
        /// This shares the value 0x04 with FUNC_SOLVENT.
        /// </summary>
        public const byte FUNC_UV = 0x04;

        public const ushort CMD_UVLAMP_LIGHTINGTIME = 0x500;
    }

}

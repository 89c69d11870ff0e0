/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Operation item enum for UV.
    /// </summary>
    public enum OperationUVEnum {
        /// <summary>
        /// Values are implicit from zero; each member pairs by name with a command of the same stem
        /// in UVUICommand.
        /// </summary>
        GET_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT,
        REQ_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT
    }

}

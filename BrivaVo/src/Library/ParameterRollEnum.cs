/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for Roll.
    /// </summary>
    public enum ParameterRollEnum {
        /// <summary>
        /// Values are implicit from zero. The last three members correspond to the RollUICommand
        /// preset arguments 0x0800 to 0x0802.
        /// </summary>
        HEAD_HEIGHT,
        HEAD_HEIGHT_SETTING,
        SHEET_RELEASE,
        SHEET_LENGTH,
        PERFORATION_SHEET_CUT,
        SHEET_CUT_COUNT,
        PRESET_SETTING_SHEET_RELEASE,
        PRESET_SETTING_HEAD_HEIGHT,
        PRESET_SETTING_AUTO_MIDDLE_PINCH
    }

}

/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Operation item enum for Roll.
    /// </summary>
    public enum OperationRollEnum {
        /// <summary>
        /// Values are implicit from zero in declaration order. The START/END and NORMAL/PERFORATION
        /// pairs mirror the one-byte arguments in RollUICommand.
        /// </summary>
        GET_HEAD_HEIGHT_COMMAND,
        GET_HEAD_HEIGHT_SETTING_COMMAND,
        REQ_SHEET_CUT_COMMAND_NORMAL,
        REQ_SHEET_CUT_COMMAND_PERFORATION,
        REQ_SELECT_HEAD_HEIGHT_COMMAND_START,
        REQ_SELECT_HEAD_HEIGHT_COMMAND_END,
        GET_SHEET_RELEASE_COMMAND,
        GET_SHEET_LENGTH_COMMAND,
        GET_PERFORATION_SHEET_CUT_COMMAND,
        SET_SHEET_RELEASE_COMMAND,
        SET_SHEET_LENGTH_COMMAND,
        SET_PERFORATION_SHEET_CUT_COMMAND,
        GET_SHEET_CUT_COUNT_COMMAND,
        REQ_SHEET_CUT_COUNT_COMMAND,
        /// <summary>
        /// The three preset entries correspond to the SHEET_RELEASE, HEAD_HEIGHT and
        /// AUTO_MIDDLE_PINCH preset arguments 0x0800 to 0x0802.
        /// </summary>
        GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_ID,
        GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_ID,
        GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_ID
    }

}

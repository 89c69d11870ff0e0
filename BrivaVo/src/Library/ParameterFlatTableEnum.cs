/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for FlatTable.
    /// </summary>
    public enum ParameterFlatTableEnum {
        /// <summary>
        /// Values are implicit from 0, one per line, so the 29 members run from WORK_POSITION_FEED
        /// (0) to PRESET_SETTING_ROTARY_MODE (28). Reordering renumbers every later member.
        /// </summary>
        WORK_POSITION_FEED,
        WORK_POSITION_SCAN,
        ROTARY_MODE,
        ACTUAL_HEIGHT,
        DEFAULT_WORK_POSITION_RIGHT_DOWN_POINT_FEED,
        DEFAULT_WORK_POSITION_RIGHT_DOWN_POINT_SCAN,
        DEFAULT_WORK_POSITION_LEFT_UP_POINT_FEED,
        DEFAULT_WORK_POSITION_LEFT_UP_POINT_SCAN,
        MARKER_POSITION_FEED,
        MARKER_POSITION_SCAN,
        ACTUAL_ROTARY_WORK_LENGTH,
        MAX_TABLE_HEIGHT,
        WORK_HEIGHT,
        TABLE_AUTO_DOWN_HEIGHT,
        CONFIRM_PER_PRINT,
        PRINT_END_BEEP,
        CLEARANCE_RESET,
        CLEARANCE_THRESHOLD,
        CLEARANCE_ENABLE,
        CLEARANCE_KEEP_READJUST_HEIGHT,
        VACUUM_POWER,
        ACTION_PRE_PRINTING,
        /// <summary>
        /// The seven PRESET_SETTING members take 22 to 28. ROTARY_MODE (2) and
        /// PRESET_SETTING_ROTARY_MODE (28) share no number.
        /// </summary>
        PRESET_SETTING_WORK_POSITION_FEED,
        PRESET_SETTING_WORK_POSITION_SCAN,
        PRESET_SETTING_WORK_SIZE_FEED,
        PRESET_SETTING_WORK_SIZE_SCAN,
        PRESET_SETTING_TABLE_HEIGHT,
        PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT,
        PRESET_SETTING_ROTARY_MODE
    }

}

/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for PrintCut.
    /// </summary>
    public enum ParameterPrintCutEnum {
        /// <summary>
        /// Values are implicit from 0, so the 33 members run 0 to 32. Names shared with
        /// ParameterCutOnlyEnum carry different numbers: CROP_CUT_ADJUST_FEED is 5 here but 0
        /// there.
        /// </summary>
        B_CUTTING,
        MANUAL_SHEET_WIDTH,
        EDGE_DETECTION,
        PRINT_CUT_ADJUST_FEED,
        PRINT_CUT_ADJUST_SCAN,
        CROP_CUT_ADJUST_FEED,
        CROP_CUT_ADJUST_SCAN,
        CUT_FEED_CALIBRATION,
        CUT_SCAN_CALIBRATION,
        PRE_FEED,
        PRIORITIZE_CUT_COMMAND,
        AUTO_ENV_MATCH,
        /// <summary>
        /// CUT_FORCE is 12 here, while the same name in ParameterCutOnlyEnum is 6.
        /// </summary>
        CUT_FORCE,
        CUTTER_OFFSET,
        CUT_SPEED,
        CUT_UP_SPEED,
        OVER_CUT,
        CUTTING_TIME,
        DISCONNECT_CARRIAGE_COUNT,
        /// <summary>
        /// The PRESET_SETTING members form the tail block, 19 to 32, so members appended after 32
        /// leave the rest unchanged.
        /// </summary>
        PRESET_SETTING_EDGE_DETECTION,
        PRESET_SETTING_CUT_FORCE,
        PRESET_SETTING_CUT_SPEED,
        PRESET_SETTING_CUTTER_OFFSET,
        PRESET_SETTING_CUT_UP_SPEED,
        PRESET_SETTING_PRINT_CUT_ADJUST_FEED,
        PRESET_SETTING_PRINT_CUT_ADJUST_SCAN,
        PRESET_SETTING_CROP_CUT_ADJUST_FEED,
        PRESET_SETTING_CROP_CUT_ADJUST_SCAN,
        PRESET_SETTING_CUT_FEED_CALIBRATION,
        PRESET_SETTING_CUT_SCAN_CALIBRATION,
        PRESET_SETTING_PRINT_CUT_DRYING_FEED,
        PRESET_SETTING_PRINT_CUT_DRYING_INTERVAL,
        PRESET_SETTING_OVER_CUT
    }

}

/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for CutOnly.
    /// </summary>
    public enum ParameterCutOnlyEnum {
        /// <summary>
        /// Values are implicit in declaration order. Several names repeat ones in
        /// ParameterPrintCutEnum, but they belong to a different enum, so their numbers are not
        /// shared.
        /// </summary>
        CROP_CUT_ADJUST_FEED,
        CROP_CUT_ADJUST_SCAN,
        CUT_FEED_CALIBRATION,
        CUT_SCAN_CALIBRATION,
        PRE_FEED,
        PRIORITIZE_CUT_COMMAND,
        CUT_FORCE,
        CUTTER_OFFSET,
        CUT_SPEED,
        CUT_UP_SPEED,
        OVER_CUT,
        SMOOTHING,
        OVERLAP,
        PERFORATE,
        CUTTING_TIME,
        PRESET_SETTING_CUT_FORCE,
        PRESET_SETTING_CUT_SPEED,
        PRESET_SETTING_CUT_OFFSET,
        PRESET_SETTING_CUT_UP_SPEED,
        PRESET_SETTING_CUT_QUALITY
    }

}

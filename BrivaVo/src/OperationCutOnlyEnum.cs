/*
 * Lists the cut-only operation items as one enum whose members take implicit int values from 0
 * upward in declaration order: thirteen getters, thirteen setters with the same item names in the
 * same order, a counter pair, six cut test patterns, five preset reads and three sheet-type
 * requests.
 */
namespace BrivaVo
{
    namespace Library
    {
        /// <summary>
        /// 操作項目制御クラス
        /// </summary>
        public enum OperationCutOnlyEnum
        {
            // 状態要求(カット)
            GET_CROP_CUT_ADJUST_COMMAND,
            GET_CUT_FEED_CALIBRATION_COMMAND,
            GET_CUT_SCAN_CALIBRATION_COMMAND,
            GET_PREFEED_COMMAND,
            GET_PRIORITIZE_CUT_COMMAND_COMMAND,
            GET_CUT_FORCE_COMMAND,
            GET_CUTTER_OFFSET_COMMAND,
            GET_CUT_SPEED_COMMAND,
            GET_CUT_UP_SPEED_COMMAND,
            GET_OVERCUT_COMMAND,
            GET_SMOOTHING_COMMAND,
            GET_OVERLAP_COMMAND,
            GET_PERFORATE_COMMAND,

            // 設定要求(カット)
            SET_CROP_CUT_ADJUST_COMMAND,
            /// <summary>
            /// Each SET_ member sits 13 above the GET_ member of the same name; for example,
            /// GET_CUT_FORCE_COMMAND is 5 and SET_CUT_FORCE_COMMAND is 18, so adding an item to one
            /// list alone shifts that gap.
            /// </summary>
            SET_CUT_FEED_CALIBRATION_COMMAND,
            SET_CUT_SCAN_CALIBRATION_COMMAND,
            SET_PREFEED_COMMAND,
            SET_PRIORITIZE_CUT_COMMAND_COMMAND,
            SET_CUT_FORCE_COMMAND,
            SET_CUTTER_OFFSET_COMMAND,
            SET_CUT_SPEED_COMMAND,
            SET_CUT_UP_SPEED_COMMAND,
            SET_OVERCUT_COMMAND,
            SET_SMOOTHING_COMMAND,
            SET_OVERLAP_COMMAND,
            SET_PERFORATE_COMMAND,

            // カウンタ(カット)
            GET_CUTTING_TIME_COMMAND,
            /// <summary>
            /// GET_CUTTING_TIME_COMMAND takes 26 and this request takes 27.
            /// </summary>
            REQ_CUTTING_TIME_COMMAND,

            // テストパターン(カット)
            REQ_TEST_PATTERN_COMMAND_TESTCUT_CROSSSQUARECIRCLE,
            REQ_TEST_PATTERN_COMMAND_TESTCUT_CIRCLESQUARE,
            REQ_TEST_PATTERN_COMMAND_TESTCUT_CROPTOOLADJUST,
            REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA1,
            REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA2,
            REQ_TEST_PATTERN_COMMAND_TESTCUT_SELF_CUT,

            // プリセット(カット)
            GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID,
            /// <summary>
            /// The preset reads hold 34 to 38, and the three sheet-type requests after them hold 39
            /// to 41.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID,
            GET_PRESET_SETTING_COMMAND_CUT_OFFSET_ID,
            GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID,
            GET_PRESET_SETTING_COMMAND_CUT_QUALITY_ID,

            /// <summary>
            /// ロール(原点は右)
            /// </summary>
            REQ_SETUP_SHEET_TYPE_COMMAND_ROLL,
            /// <summary>
            /// 貼り付きシート(原点は左)
            /// </summary>
            REQ_SETUP_SHEET_TYPE_COMMAND_EDGE,
            /// <summary>
            /// カットシート(原点は左)
            /// </summary>
            REQ_SETUP_SHEET_TYPE_COMMAND_PIECE,
        }
    }
}

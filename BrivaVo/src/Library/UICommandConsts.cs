/*
 * Gives c-prefixed aliases to the type, function, role, argument, preset-kind and test-pattern
 * values of four command classes. Each alias is a const, so its value is copied into the code that
 * uses it at compile time. A change to a source constant therefore takes effect only once that
 * code is rebuilt. Each alias is declared as byte, ushort or uint, and a source value that does
 * not fit that type stops the build.
 */
namespace BrivaVo.Library {

    /// <summary>
    /// Names used by the print-only generator and the print-cut interpreter, taken from the
    /// UICommand, CommonUICommand, PrintCutUICommand and PrintOnlyUICommand constants.
    /// </summary>
    public static class UICommandConsts {
        // Command types. RETURN_VALUE is the notify (ends with a 4-byte notify ID),
        // REQUIRE_PARAM_VALUE the nack bit (ends with a 2-byte reason), END_NOTIFY the ack bit.
        public const byte cUI_COMMAND_GET = UICommand.CMD_TYPE_GET;
        /// <summary>
        /// Types are plain bytes, the same width as the type argument the common interpreter tests
        /// bit by bit, so these can be compared or combined with it directly.
        /// </summary>
        public const byte cUI_COMMAND_SET = UICommand.CMD_TYPE_SET;
        public const byte cUI_COMMAND_REQ = UICommand.CMD_TYPE_REQ;
        public const byte cUI_COMMAND_RETURN_VALUE = UICommand.CMD_TYPE_NOTIFY;
        public const byte cUI_COMMAND_REQUIRE_PARAM_VALUE = UICommand.CMD_TYPE_NACK;
        public const byte cUI_COMMAND_END_NOTIFY = UICommand.CMD_TYPE_ACK;

        // Function codes.
        public const byte cFUNCTION_CODE_COMMON = CommonUICommand.FUNC_COMMON;
        /// <summary>
        /// Function codes decide which interpreter takes a packet. The common interpreter returns
        /// null for anything but cFUNCTION_CODE_COMMON.
        /// </summary>
        public const byte cFUNCTION_CODE_PRINT_CUT = PrintCutUICommand.FUNC_PRINTCUT;
        public const byte cFUNCTION_CODE_PRINT_ONLY = PrintOnlyUICommand.FUNC_PRINTONLY;

        // Common roles.
        public const ushort cSOCKET_ROLE_REQ_CORRECT_INFO = CommonUICommand.CMD_PRESET_SETTING;
        /// <summary>
        /// cSOCKET_ROLE_REQ_CORRECT_INFO above is the preset-setting role. The common interpreter
        /// names its replies and reads values from them only when the item word asks for the preset
        /// name.
        /// </summary>
        public const ushort cROLE_REQUEST_TEST_PATTERN = CommonUICommand.CMD_TEST_PATTERN;

        // Print-cut roles. cROLE_NONE is the cut-flag change notify.
        public const ushort cROLE_NONE = PrintCutUICommand.CMD_CHANGE_CUT_FLAG;
        /// <summary>
        /// cROLE_NONE and cROLE_CUT_FLAG are different roles: the change notify and the GET of the
        /// flag itself.
        /// </summary>
        public const ushort cROLE_CUT_FLAG = PrintCutUICommand.CMD_CUT_FLAG;
        public const ushort cROLE_MANUAL_SHEET_WIDTH = PrintCutUICommand.CMD_MANUAL_SHEET_WIDTH;
        public const ushort cROLE_REQ_MANUAL_SHEET_SETUP = PrintCutUICommand.CMD_MANUAL_SHEET_SETUP;
        public const ushort cROLE_REQ_COPY_CUTTING_PRESET = PrintCutUICommand.CMD_COPY_CUTTING_PRESET;
        public const ushort cROLE_EDGE_DETECTION = PrintCutUICommand.CMD_EDGE_DETECTION;
        public const ushort cROLE_PRINT_CUT_ADJUST = PrintCutUICommand.CMD_PRINT_CUT_ADJUST;
        public const ushort cROLE_CROP_CUT_ADJUST = PrintCutUICommand.CMD_CROP_CUT_ADJUST;
        public const ushort cROLE_CUT_FEED_CALIBRATION = PrintCutUICommand.CMD_CUT_FEED_CALIBRATION;
        public const ushort cROLE_CUT_SCAN_CALIBRATION = PrintCutUICommand.CMD_CUT_SCAN_CALIBRATION;
        public const ushort cROLE_PRE_FEED = PrintCutUICommand.CMD_PRE_FEED;
        public const ushort cROLE_PRIORITIZE_CUT_COMMAND = PrintCutUICommand.CMD_PRIORITIZE_CUT_COMMAND;
        public const ushort cROLE_AUTO_ENV_MATCH = PrintCutUICommand.CMD_AUTO_ENV_MATCH;
        public const ushort cROLE_CUT_FORCE = PrintCutUICommand.CMD_CUT_FORCE;
        public const ushort cROLE_CUTTER_OFFSET = PrintCutUICommand.CMD_CUTTER_OFFSET;
        public const ushort cROLE_CUT_SPEED = PrintCutUICommand.CMD_CUT_SPEED;
        public const ushort cROLE_CUT_UP_SPEED = PrintCutUICommand.CMD_CUT_UP_SPEED;
        public const ushort cROLE_OVER_CUT = PrintCutUICommand.CMD_OVER_CUT;
        public const ushort cROLE_CUTTING_TIME = PrintCutUICommand.CMD_CUTTING_TIME;
        /// <summary>
        /// cROLE_CUTTING_TIME and cROLE_REQ_CUTTING_TIME are the same role, as are the two
        /// disconnect-carriage-count names. A switch over these aliases can list only one name of
        /// each pair, or the duplicate case labels fail to compile.
        /// </summary>
        public const ushort cROLE_REQ_CUTTING_TIME = PrintCutUICommand.CMD_CUTTING_TIME;
        public const ushort cROLE_DISCONNECT_CARRIAGE_COUNT = PrintCutUICommand.CMD_DISCONNECT_CARRIAGE_COUNT;
        public const ushort cROLE_REQ_DISCONNECT_CARRIAGE_COUNT = PrintCutUICommand.CMD_DISCONNECT_CARRIAGE_COUNT;

        // Print-only roles.
        public const ushort cROLE_REQ_CURSOR_SHEETPOS = PrintOnlyUICommand.CMD_CURSOR_SHEETPOS;
        /// <summary>
        /// Sheet roles are ushort like every other role alias, the width of the role argument the
        /// interpreters receive.
        /// </summary>
        public const ushort cROLE_OPAQUE_SHEET = PrintOnlyUICommand.CMD_OPAQUE_SHEET;
        public const ushort cROLE_SHEET_POSITION = PrintOnlyUICommand.CMD_SHEET_POSITION;
        public const ushort cROLE_SHEET_WIDTH = PrintOnlyUICommand.CMD_SHEET_WIDTH;
        public const ushort cROLE_SHEET_SIDE_SPACE = PrintOnlyUICommand.CMD_SHEET_SIDE_SPACE;

        // Request arguments.
        public const byte cREQ_ARG_CURSOR_SHEETPOS_START = PrintOnlyUICommand.CursorSheetPosArgument.START;
        /// <summary>
        /// Request arguments are bytes, narrower than the roles, so each source value must fit in 0
        /// to 255.
        /// </summary>
        public const byte cREQ_ARG_CURSOR_SHEETPOS_END = PrintOnlyUICommand.CursorSheetPosArgument.END;
        public const byte cREQ_ARG_MANUAL_SHEET_SETUP_START = PrintCutUICommand.ManualSheetSetupArgument.START;
        public const byte cREQ_ARG_MANUAL_SHEET_SETUP_END = PrintCutUICommand.ManualSheetSetupArgument.END;
        public const byte cREQ_ARG_MANUAL_SHEET_SETUP_RIGHT = PrintCutUICommand.ManualSheetSetupArgument.RIGHT;
        public const byte cREQ_ARG_MANUAL_SHEET_SETUP_LEFT = PrintCutUICommand.ManualSheetSetupArgument.LEFT;

        // Cut flag mask: B_CUTTING is the bit number.
        public const uint cRRR_CUT_FLAG_B_CUTTING = 1u << PrintCutUICommand.CutFlagArgument.B_CUTTING;

        // Print-cut preset setting kinds.
        public const ushort cPET_EDGE_DETECTION = PrintCutUICommand.PresetSettingArgument.EDGE_DETECTION;
        /// <summary>
        /// Preset kinds are ushort, the width of the item word the common interpreter reads at
        /// offset 2 of a preset-setting reply.
        /// </summary>
        public const ushort cPET_CUT_FORCE = PrintCutUICommand.PresetSettingArgument.CUT_FORCE;
        public const ushort cPET_CUT_SPEED = PrintCutUICommand.PresetSettingArgument.CUT_SPEED;
        public const ushort cPET_CUTTER_OFFSET = PrintCutUICommand.PresetSettingArgument.CUTTER_OFFSET;
        public const ushort cPET_CUT_UP_SPEED = PrintCutUICommand.PresetSettingArgument.CUT_UP_SPEED;
        public const ushort cPET_PRINT_CUT_ADJUST = PrintCutUICommand.PresetSettingArgument.PRINT_CUT_ADJUST;
        public const ushort cPET_CROP_CUT_ADJUST = PrintCutUICommand.PresetSettingArgument.CROP_CUT_ADJUST;
        public const ushort cPET_CUT_FEED_CALIBRATION = PrintCutUICommand.PresetSettingArgument.CUT_FEED_CALIBRATION;
        public const ushort cPET_CUT_SCAN_CALIBRATION = PrintCutUICommand.PresetSettingArgument.CUT_SCAN_CALIBRATION;
        public const ushort cPET_PRINT_CUT_DRYING_FEED = PrintCutUICommand.PresetSettingArgument.PRINT_CUT_DRYING_FEED;
        public const ushort cPET_PRINT_CUT_DRYING_INTERVAL = PrintCutUICommand.PresetSettingArgument.PRINT_CUT_DRYING_INTERVAL;
        public const ushort cPET_OVER_CUT = PrintCutUICommand.PresetSettingArgument.OVER_CUT;

        // Print-cut test patterns.
        public const uint cTEST_PATTERN_TEST_CUT = PrintCutUICommand.TestPatternArgument.TEST_CUT;
        /// <summary>
        /// Test-pattern aliases are uint, so a source value that is negative or wider than 32 bits
        /// fails to compile here.
        /// </summary>
        public const uint cTEST_PATTERN_CHECK_CROP_CUT = PrintCutUICommand.TestPatternArgument.CHECK_CROP_CUT;
        public const uint cTEST_PATTERN_CHECK_PRINT_CUT = PrintCutUICommand.TestPatternArgument.CHECK_PRINT_CUT;
        public const uint cTEST_PATTERN_ADJUST_CROP_CUT = PrintCutUICommand.TestPatternArgument.ADJUST_CROP_CUT;
        public const uint cTEST_PATTERN_ADJUST_PRINT_CUT = PrintCutUICommand.TestPatternArgument.ADJUST_PRINT_CUT;
        public const uint cTEST_PATTERN_CHECK_CROP_PRINT_ONLY = PrintCutUICommand.TestPatternArgument.CHECK_CROP_PRINT_ONLY;
        public const uint cTEST_PATTERN_CHECK_CROP_CUT_ONLY = PrintCutUICommand.TestPatternArgument.CHECK_CROP_CUT_ONLY;
    }
}

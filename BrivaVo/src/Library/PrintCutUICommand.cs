/*
 * Holds the print-cut constants: a function byte, ushort command codes, and nested groups of
 * preset, manual-setup, flag and test-pattern argument values. FUNC_PRINTCUT is 0x02, the same as
 * PrintOnlyUICommand.FUNC_PRINTONLY, so the function byte alone does not tell the two apart. Some
 * command codes also coincide with print-only ones: 0x400 is CMD_EDGE_DETECTION here and
 * CMD_OPAQUE_SHEET there, and 0x300 is CMD_MANUAL_SHEET_SETUP here and CMD_CURSOR_SHEETPOS there.
 */
namespace BrivaVo.Library {

    /// <summary>
    /// PrintCut engage.
    /// </summary>
    public static class PrintCutUICommand {
        public const byte FUNC_PRINTCUT = 0x02;

        /// <summary>
        /// CMD_CHANGE_CUT_FLAG is 0x00 and CMD_CUT_FLAG is 0x100; RollUICommand uses the same
        /// 0x00/0x100 pairing for head height.
        /// </summary>
        public const ushort CMD_CHANGE_CUT_FLAG = 0x00;
        public const ushort CMD_CUT_FLAG = 0x100;
        public const ushort CMD_MANUAL_SHEET_WIDTH = 0x200;
        public const ushort CMD_MANUAL_SHEET_SETUP = 0x300;
        public const ushort CMD_COPY_CUTTING_PRESET = 0x301;
        public const ushort CMD_EDGE_DETECTION = 0x400;

        /// <summary>
        /// From 0x401 to 0x40C the setting codes run without gaps, one per setting.
        /// </summary>
        public const ushort CMD_PRINT_CUT_ADJUST = 0x401;
        public const ushort CMD_CROP_CUT_ADJUST = 0x402;
        public const ushort CMD_CUT_FEED_CALIBRATION = 0x403;
        public const ushort CMD_CUT_SCAN_CALIBRATION = 0x404;
        public const ushort CMD_PRE_FEED = 0x405;
        public const ushort CMD_PRIORITIZE_CUT_COMMAND = 0x406;
        public const ushort CMD_AUTO_ENV_MATCH = 0x407;

        public const ushort CMD_CUT_FORCE = 0x408;
        public const ushort CMD_CUTTER_OFFSET = 0x409;
        public const ushort CMD_CUT_SPEED = 0x40A;
        public const ushort CMD_CUT_UP_SPEED = 0x40B;
        public const ushort CMD_OVER_CUT = 0x40C;
        public const ushort CMD_CUTTING_TIME = 0x500;
        public const ushort CMD_DISCONNECT_CARRIAGE_COUNT = 0x501;
        public static class PresetSettingArgument {
            /// <summary>
            /// Preset arguments run from 0x0200 to 0x020B without gaps, twelve values in all.
            /// </summary>
            public const ushort EDGE_DETECTION = 0x200;

            public const ushort CUT_FORCE = 0x0201;
            public const ushort CUT_SPEED = 0x0202;
            public const ushort CUTTER_OFFSET = 0x0203;
            public const ushort CUT_UP_SPEED = 0x0204;
            public const ushort PRINT_CUT_ADJUST = 0x0205;
            public const ushort CROP_CUT_ADJUST = 0x0206;
            public const ushort CUT_FEED_CALIBRATION = 0x0207;
            public const ushort CUT_SCAN_CALIBRATION = 0x0208;
            public const ushort PRINT_CUT_DRYING_FEED = 0x0209;
            public const ushort PRINT_CUT_DRYING_INTERVAL = 0x020A;
            public const ushort OVER_CUT = 0x020B;
        }

        public static class ManualSheetSetupArgument {
            /// <summary>
            /// Manual sheet setup arguments are single bytes 0x00 to 0x03.
            /// </summary>
            public const byte START = 0x00;
            public const byte END = 0x01;
            public const byte RIGHT = 0x02;
            public const byte LEFT = 0x03;
        }

        public static class CutFlagArgument {
            public const byte B_CUTTING = 0x00;
        }

        public static class TestPatternArgument {
            /// <summary>
            /// Test-pattern numbers are uint values that start at 4096 (0x1000) and rise by one to
            /// 4102 for CHECK_CROP_CUT_ONLY.
            /// </summary>
            public const uint TEST_CUT = 4096;

            public const uint CHECK_CROP_CUT = 4097;
            public const uint CHECK_PRINT_CUT = 4098;
            public const uint ADJUST_CROP_CUT = 4099;
            public const uint ADJUST_PRINT_CUT = 4100;
            public const uint CHECK_CROP_PRINT_ONLY = 4101;
            public const uint CHECK_CROP_CUT_ONLY = 4102;
        }
    }

}

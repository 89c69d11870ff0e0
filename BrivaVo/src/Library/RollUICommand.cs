/*
 * Defines roll constants plus enums for the command type byte, the negative-result bit, function
 * codes, common and roll role codes, and preset kinds. Each enum member takes its value from a
 * constant, so a cast gives the numeric code directly. The UICommand values make GET 0x10, PUT
 * 0x08, REQUEST 0x80, RESULT 0x40 and Negative 0x20.
 */
namespace BrivaVo.Library {

    /// <summary>
    /// roll engage.
    /// </summary>
    public static class RollUICommand {
        public const byte FUNC_ROLL = 0x08;

        /// <summary>
        /// CMD_CHANGE_HEAD_HEIGHT (0x00) and CMD_CHANGE_HEAD_HEIGHT_SETTING (0x01) have no
        /// counterpart in CommunicationRole, which starts at CMD_HEAD_HEIGHT, 0x100.
        /// </summary>
        public const ushort CMD_CHANGE_HEAD_HEIGHT = 0x00;
        public const ushort CMD_CHANGE_HEAD_HEIGHT_SETTING = 0x01;
        public const ushort CMD_HEAD_HEIGHT = 0x100;
        public const ushort CMD_HEAD_HEIGHT_SETTING = 0x101;
        public const ushort CMD_SHEET_CUT = 0x300;
        public const ushort CMD_SELECT_HEAD_HEIGHT = 0x301;
        public const ushort CMD_SHEET_RELEASE = 0x400;
        public const ushort CMD_SHEET_LENGTH = 0x401;
        public const ushort CMD_PERFORATION_SHEET_CUT = 0x402;
        public const ushort CMD_SHEET_CUT_COUNT = 0x500;
        public static class PresetSettingArgument {
            /// <summary>
            /// Preset kinds are 0x0800 to 0x0802, and DataOrderType reuses exactly these three
            /// values.
            /// </summary>
            public const ushort SHEET_RELEASE = 0x0800;
            public const ushort HEAD_HEIGHT = 0x0801;
            public const ushort AUTO_MIDDLE_PINCH = 0x0802;
        }

        public static class SelectHeadHeightArgument {
            public const byte START = 0x00;
            public const byte END = 0x01;
        }

        public static class SheetCutArgument {
            public const byte NORMAL = 0x00;
            public const byte PERFORATION = 0x01;
        }

        public static class SetupSheetArgument {
            public const ushort TAKEUP_UNIT = 0x01;
        }
    }

    /// <summary>Command types used by the roll generator and interpreter.</summary>
    public enum CommandType : byte {
        /// <summary>
        /// Each type is a distinct single bit of the byte, so none overlaps another type or the
        /// Negative bit 0x20.
        /// </summary>
        GET = UICommand.CMD_TYPE_GET,
        PUT = UICommand.CMD_TYPE_SET,
        REQUEST = UICommand.CMD_TYPE_REQ,
        RESULT = UICommand.CMD_TYPE_ACK,
    }

    /// <summary>Result bits of the command type.</summary>
    public enum ResultStatus : byte {
        Negative = UICommand.CMD_TYPE_NACK,
    }

    /// <summary>Function codes used by the roll commands.</summary>
    public enum FunctionType : byte {
        COMMON = CommonUICommand.FUNC_COMMON,
        ROLL = RollUICommand.FUNC_ROLL,
    }

    /// <summary>Common roles used by the roll commands.</summary>
    public enum CommonCommunicationRole : ushort {
        GET_PRESET_SETTING = CommonUICommand.CMD_PRESET_SETTING,
    }

    /// <summary>Roll preset setting kinds.</summary>
    public enum DataOrderType : ushort {
        SHEET_RELEASE = RollUICommand.PresetSettingArgument.SHEET_RELEASE,
        HEAD_HEIGHT = RollUICommand.PresetSettingArgument.HEAD_HEIGHT,
        AUTO_MIDDLE_PINCH = RollUICommand.PresetSettingArgument.AUTO_MIDDLE_PINCH,
    }

    /// <summary>Roll roles; GET, REQ and SET of one setting share its code.</summary>
    public enum CommunicationRole : ushort {
        /// <summary>
        /// Several pairs share one number: GET_SHEET_RELEASE and SET_SHEET_RELEASE are both 0x400.
        /// Converting a value back to this enum therefore cannot tell them apart, and ToString may
        /// give either name, so the direction has to come from CommandType.
        /// </summary>
        GET_HEAD_HEIGHT = RollUICommand.CMD_HEAD_HEIGHT,
        GET_HEAD_HEIGHT_SETTING = RollUICommand.CMD_HEAD_HEIGHT_SETTING,
        REQ_SHEET_CUT = RollUICommand.CMD_SHEET_CUT,
        REQ_SELECT_HEAD_HEIGHT = RollUICommand.CMD_SELECT_HEAD_HEIGHT,
        GET_SHEET_RELEASE = RollUICommand.CMD_SHEET_RELEASE,
        SET_SHEET_RELEASE = RollUICommand.CMD_SHEET_RELEASE,
        GET_SHEET_LENGTH = RollUICommand.CMD_SHEET_LENGTH,
        SET_SHEET_LENGTH = RollUICommand.CMD_SHEET_LENGTH,
        GET_PERFORATION_SHEET_CUT = RollUICommand.CMD_PERFORATION_SHEET_CUT,
        SET_PERFORATION_SHEET_CUT = RollUICommand.CMD_PERFORATION_SHEET_CUT,
        /// <summary>
        /// GET_SHEET_CUT_COUNT and REQ_SHEET_CUT_COUNT share 0x500 in the same way.
        /// </summary>
        GET_SHEET_CUT_COUNT = RollUICommand.CMD_SHEET_CUT_COUNT,
        REQ_SHEET_CUT_COUNT = RollUICommand.CMD_SHEET_CUT_COUNT,
    }

}

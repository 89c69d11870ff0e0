/*
 * Defines print-only constants and two ushort enums whose members are set from those constants, so
 * casting an enum member to ushort gives the matching command code.
 */
namespace BrivaVo.Library {

    /// <summary>
    /// PrintOnly engage.
    /// </summary>
    public static class PrintOnlyUICommand {
        public const byte FUNC_PRINTONLY = 0x02;

        public const ushort CMD_CURSOR_SHEETPOS = 0x300;
        public const ushort CMD_OPAQUE_SHEET = 0x400;
        public const ushort CMD_SHEET_POSITION = 0x401;
        public const ushort CMD_SHEET_WIDTH = 0x402;
        public const ushort CMD_SHEET_SIDE_SPACE = 0x403;
        public static class CursorSheetPosArgument {
            public const byte START = 0x00;
            public const byte END = 0x01;
        }
    }

    /// <summary>Print-only setting roles.</summary>
    public enum CommandPrintOnlyEnum : ushort {
        /// <summary>
        /// Each member takes its value from the constant, so SHEET_WIDTH is 0x402, and changing the
        /// constant moves the enum member with it.
        /// </summary>
        OPAQUE_SHEET = PrintOnlyUICommand.CMD_OPAQUE_SHEET,
        SHEET_POSITION = PrintOnlyUICommand.CMD_SHEET_POSITION,
        SHEET_WIDTH = PrintOnlyUICommand.CMD_SHEET_WIDTH,
        SHEET_SIDE_SPACE = PrintOnlyUICommand.CMD_SHEET_SIDE_SPACE,
    }

    /// <summary>Print-only action roles.</summary>
    public enum CommandMaintenanceEnum : ushort {
        /// <summary>
        /// The only member, 0x300.
        /// </summary>
        CURSOR_SHEETPOS = PrintOnlyUICommand.CMD_CURSOR_SHEETPOS,
    }

}

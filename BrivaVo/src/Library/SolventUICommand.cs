/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Solvent engage.
    /// </summary>
    public static class SolventUICommand {

        /// <summary>
        /// FUNC_SOLVENT is 0x04, the same value as UVUICommand.FUNC_UV.
        /// </summary>
        public const byte FUNC_SOLVENT = 0x04;

        /// <summary>
        /// CMD_CHANGE_HEATER_STATUS is 0x0000 and CMD_HEATER_STATUS is 0x100, the same 0x00/0x100
        /// pairing used by the print-cut and roll classes.
        /// </summary>
        public const ushort CMD_CHANGE_HEATER_STATUS = 0x0000;
        public const ushort CMD_HEATER_STATUS = 0x100;
        public const ushort CMD_HEATER_SET = 0x200;
        /// <summary>
        /// Setting codes from 0x400 to 0x407 run without gaps.
        /// </summary>
        public const ushort CMD_PREHEATING_TYPE = 0x400;
        public const ushort CMD_OPTION_HEATER = 0x401;
        public const ushort CMD_BLOWER_FAN = 0x402;
        public const ushort CMD_DRYING_TIME = 0x403;
        public const ushort CMD_HEATER_SETTING = 0x404;
        public const ushort CMD_HEATER_POWER = 0x405;
        public const ushort CMD_DRYING_FEED = 0x406;
        public const ushort CMD_PREHEATING_TEMPERATURE = 0x407;

        /// <summary>
        /// Heater Arguments
        /// </summary>
        public static class HeaterArgument {
            public const byte OFF = 0x00;
            public const byte PROCESSING = 0x01;
            public const byte STABLE = 0x02;
        }

        /// <summary>
        /// Heater ID arguments
        /// </summary>
        public static class HeaterIDArgument {
            /// <summary>
            /// Heater IDs are the single bits 1, 2 and 4, so several fit in one ushort without
            /// overlap; PRE | DRYER is 0x0005.
            /// </summary>
            public const ushort PRE = 0x0001;
            public const ushort PRINT = 0x0002;
            public const ushort DRYER = 0x0004;
        }

        /// <summary>
        /// Preset Setting
        /// </summary>
        public static class PresetSettingArgument {
            /// <summary>
            /// HEATER_SETTING_START 0x0400 through HEATER_SETTING_END 0x0420 covers 33 codes
            /// counting both ends. The remaining preset kinds continue without gaps from 0x0421 to
            /// 0x0426.
            /// </summary>
            public const ushort HEATER_SETTING_START = 0x0400;
            public const ushort HEATER_SETTING_END = 0x0420;
            public const ushort DRYING_FEED = 0x0421;
            public const ushort PREHEATING_TYPE = 0x0422;
            public const ushort DRYING_TIME = 0x0423;
            public const ushort HEATER_POWER = 0x0424;
            public const ushort OPTION_HEATER = 0x0425;
            public const ushort BLOWER_FAN = 0x0426;
        }
    }

}

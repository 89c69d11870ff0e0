/*
 * Holds the numeric codes for BN2 UI commands as compile-time constants: a one-byte function code,
 * two-byte command values, and nested static classes that each group the argument values listed
 * for one command. Nothing here holds state or runs code; a caller picks a command constant and,
 * where needed, an argument constant from the matching nested class. Because these are const
 * fields, their values are copied into calling assemblies at build time, so changing one needs
 * those callers rebuilt.
 */
namespace BrivaVo.BN2
{
    /// <summary>
    /// BN2用UIコマンドコード定義クラス
    /// </summary>
    public static class BN2UICommand
    {
        // 機能コード
        public const byte FUNC_BN2 = 0x80;

        // コマンド値
        public const ushort CMD_FLUSHING_POSITION_ADJUST = 0x0202;
        public const ushort CMD_INKMODE_IN_TUBE = 0x0203;
        /// <summary>
        /// The high byte groups these commands, 0x02xx through 0x05xx, so two commands in different
        /// groups can share a low byte, e.g. 0x0300 and 0x0400.
        /// </summary>
        public const ushort CMD_CROPSENSOR_CURSOR = 0x0300;
        public const ushort CMD_CLEAR_INK_SHAKE = 0x0301;
        public const ushort CMD_SLEEP_ENABLE = 0x0400;
        public const ushort CMD_NOZZLE_CHECK_PRINT_DIRECTION = 0x0404;
        public const ushort CMD_HEAD_RANK = 0x0405;
        public const ushort CMD_ASSIST_MEDIA_STRAIGHT_SET_ENABLE = 0x0406;
        public const ushort CMD_INITIAL_ADJUSTED = 0x0407;
        public const ushort CMD_PUMP_TURN_COUNT = 0x0500;
        public const ushort CMD_FELT_WIPING_COUNT = 0x0501;
        public const ushort CMD_REPLACE_FELT_COUNT = 0x0502;
        public const ushort CMD_LAST_REPLACE_WIPERPAD_DATE = 0x0503; 

        /// <summary>
        /// COMMAND:CMD_CROPSENSOR_CURSORの引数定義
        /// </summary>
        public static class CropSensorCursorArgument
        {
            /// <summary>
            /// These arguments are declared as byte, unlike the ushort pump arguments below, so
            /// they take one byte wherever they are written.
            /// </summary>
            public const byte FIND_TEST = 0x00;
            public const byte CUT_ONLY_CHECK = 0x01;
        }

        /// <summary>
        /// COMMAND:CMD_REQ_PUMP_TURN_COUNTの引数定義
        /// </summary>
        public static class PumpTurnCountArgument
        {
            /// <summary>
            /// Declared as ushort, so these arguments are two bytes wide.
            /// </summary>
            public const ushort SUCTION = 0x0000;
            public const ushort CIRCULATION = 0x0001;
        }

        /// <summary>
        /// 保守シーケンス発動要求の引数一覧
        /// </summary>
        public static class MaintenanceSequenceArgument
        {
            /// <summary>
            /// The third hex digit groups this class: 0x800x fill ink, 0x802x wash head, 0x804x
            /// pump up, 0x806x cleaning and replacement.
            /// </summary>
            public const ushort FILL_INK_FACTORY = 0x8000;
            public const ushort FILL_INK_MAX2_4COLOR = 0x8001;
            public const ushort FILL_INK_MAX2_5COLOR = 0x8002;
            public const ushort FILL_INK_MAX3_4COLOR = 0x8003;
            public const ushort FILL_INK_MAX3_5COLOR = 0x8004;
            public const ushort FILL_INK_PIG_4COLOR = 0x8005;
            public const ushort FILL_INK_S_PG_5COLOR = 0x8007;

            /// <summary>
            /// Each wash value is the matching fill value plus 0x20, e.g. WASH_HEAD_PIG_4COLOR
            /// 0x8025 = FILL_INK_PIG_4COLOR 0x8005 + 0x20.
            /// </summary>
            public const ushort WASH_HEAD_FACTORY = 0x8020;
            public const ushort WASH_HEAD_MAX2_4COLOR = 0x8021;
            public const ushort WASH_HEAD_MAX2_5COLOR = 0x8022;
            public const ushort WASH_HEAD_MAX3_4COLOR = 0x8023;
            public const ushort WASH_HEAD_MAX3_5COLOR = 0x8024;
            public const ushort WASH_HEAD_PIG_4COLOR = 0x8025;
            public const ushort WASH_HEAD_S_PG_5COLOR = 0x8027;

            /// <summary>
            /// Each pump-up value is the matching fill value plus 0x40, e.g. PUMP_UP_S_PG_5COLOR
            /// 0x8047 = 0x8007 + 0x40.
            /// </summary>
            public const ushort PUMP_UP_FACTORY = 0x8040;
            public const ushort PUMP_UP_MAX2_4COLOR = 0x8041;
            public const ushort PUMP_UP_MAX2_5COLOR = 0x8042;
            public const ushort PUMP_UP_MAX3_4COLOR = 0x8043;
            public const ushort PUMP_UP_MAX3_5COLOR = 0x8044;
            public const ushort PUMP_UP_PIG_4COLOR = 0x8045;
            public const ushort PUMP_UP_S_PG_5COLOR = 0x8047;

            /// <summary>
            /// This group does not follow the variant pattern above; its values run one after
            /// another from 0x8060 to 0x8065.
            /// </summary>
            public const ushort CLEANING_UVCARE = 0x8060;
            public const ushort REPLACE_FELT = 0x8061;
            public const ushort REPLACE_CAPTOP = 0x8062;
            public const ushort CLEANING_CHOKE = 0x8063;
            public const ushort CLEANING_LIGHT_CHOKE = 0x8064;
            public const ushort REPLACE_WIPERPAD = 0x8065;
        }

        /// <summary>
        /// COMMAND:CMD_EX_SENSOR_STATUSの引数定義
        /// </summary>
        public static class ExSensorStatusArgument
        {
            public const byte OPEN_FRONT_COVER = 0x00;
            public const byte OPEN_MAINTENANCE_R_COVER = 0x01;
            public const byte OPEN_MAINTENANCE_L_COVER = 0x02;
            /// <summary>
            /// DRAIN_BOTTLE_EXIST is 0x05, not the next value after 0x02, so compare against the
            /// constant rather than a position.
            /// </summary>
            public const byte DRAIN_BOTTLE_EXIST = 0x05;
        }

        /// <summary>
        /// COMMAND:CMD_WARNINGの引数定義
        /// </summary>
        public static class WarningArgument 
        {
            /// <summary>
            /// Values in this class start at 0x04.
            /// </summary>
            public const byte TIME_FOR_REPLACE_FELT = 0x04;
            public const byte TIME_FOR_REPLACE_CAPTOP = 0x05;
            public const byte EXPIRED_INK = 0x06;
            public const byte INK_SHAKE = 0x07;
            public const byte TIME_FOR_REPLACE_WIPERPAD = 0x08;
        }

        /// <summary>
        /// COMMAND:CMD_PRESET_SETTINGの引数定義
        /// </summary>
        public static class PresetSettingArgument
        {
            /// <summary>
            /// 0x8000 is also FILL_INK_FACTORY; the value only has meaning together with the
            /// command whose arguments its class lists.
            /// </summary>
            public const ushort MULTI_SENSOR_LIGHT_RATE = 0x8000;
        }
    }
}

/*
 * Holds the numeric identifiers for the cut-only feature, function code 0x02. These are the
 * command IDs in the 0x0402–0x0500 range, the argument values some of them carry, and two enums
 * that give those arguments a type. Every alias and enum member is defined from its source
 * constant, so editing a CMD_ or argument value changes the did_ alias or enum member with it and
 * they cannot drift apart. Command IDs and argument values are separate number spaces, so the same
 * number can mean different things depending on which field it is read from.
 */
namespace BrivaVo.Library
{
    /// <summary>
    /// カットオンリーUIコマンド(機能番号0x02)のIDと引数
    /// </summary>
    public static class CutOnlyUICommand
    {
        #region カットオンリー

        #region UIコマンド
        /// <summary>機能番号</summary>
        public const byte FUNC_CUTONLY = 0x02;
        /// <summary>カットヘッドの位置合わせ</summary>
        public const ushort CMD_CROP_CUT_ADJUST = 0x0402;
        /// <summary>カットヘッドのフィード方向の補正</summary>
        public const ushort CMD_CUT_FEED_CALIBRATION = 0x0403;
        /// <summary>カットヘッドの走査方向の補正</summary>
        public const ushort CMD_CUT_SCAN_CALIBRATION = 0x0404;
        /// <summary>プリフィード</summary>
        public const ushort CMD_PREFEED = 0x0405;
        /// <summary>カットコマンドを優先して処理</summary>
        public const ushort CMD_PRIORITIZE_CUT_COMMAND = 0x0406;
        /// <summary>カットの押し付け力</summary>
        public const ushort CMD_CUT_FORCE = 0x0408;
        /// <summary>切り込み量</summary>
        public const ushort CMD_CUTTER_OFFSET = 0x0409;
        /// <summary>移動速度</summary>
        public const ushort CMD_CUT_SPEED = 0x040A;
        /// <summary>カットの上げ速度</summary>
        public const ushort CMD_CUT_UP_SPEED = 0x040B;
        /// <summary>オーバーカット量</summary>
        public const ushort CMD_OVERCUT = 0x040C;
        /// <summary>エッジの滑らかさ</summary>
        public const ushort CMD_SMOOTHING = 0x040D;
        /// <summary>カットの重ね合わせ量</summary>
        public const ushort CMD_OVERLAP = 0x040E;
        /// <summary>ミシン目の切込み長さ</summary>
        public const ushort CMD_PERFORATE = 0x040F;
        /// <summary>カット動作時間</summary>
        public const ushort CMD_CUTTING_TIME = 0x0500;
        #endregion

        #region Names used by CutOnlyUICommandGenerator
        /// <summary>Command types.</summary>
        public const byte CMD_GET = UICommand.CMD_TYPE_GET;
        /// <summary>
        /// CMD_SET and CMD_REQ, like CMD_GET, copy UICommand's type constants, so the type byte
        /// sent with these IDs is whatever UICommand defines and is not fixed in this class.
        /// </summary>
        public const byte CMD_SET = UICommand.CMD_TYPE_SET;
        public const byte CMD_REQ = UICommand.CMD_TYPE_REQ;
        /// <summary>Function code.</summary>
        public const byte DID_TEST_FUNC_SETTING = FUNC_CUTONLY;
        /// <summary>Roles.</summary>
        public const ushort did_AdjustStopPos = CMD_CROP_CUT_ADJUST;
        /// <summary>
        /// Each did_ role is its CMD_ constant under another name; for example, did_CalibFeedPos is
        /// CMD_CUT_FEED_CALIBRATION, 0x0403. Because these are const, callers get the number baked
        /// in at compile time, so a changed value reaches other assemblies only once they are
        /// rebuilt.
        /// </summary>
        public const ushort did_CalibFeedPos = CMD_CUT_FEED_CALIBRATION;
        public const ushort did_CalibScanPos = CMD_CUT_SCAN_CALIBRATION;
        public const ushort did_PreFeedSheet = CMD_PREFEED;
        public const ushort did_PriorityCutData = CMD_PRIORITIZE_CUT_COMMAND;
        public const ushort did_CuterForce = CMD_CUT_FORCE;
        public const ushort did_CuterOffset = CMD_CUTTER_OFFSET;
        public const ushort did_CuterSpeed = CMD_CUT_SPEED;
        public const ushort did_CuterSpeedUp = CMD_CUT_UP_SPEED;
        public const ushort did_Overcut = CMD_OVERCUT;
        public const ushort did_Smoothing = CMD_SMOOTHING;
        public const ushort did_Overlap = CMD_OVERLAP;
        public const ushort did_Perforate = CMD_PERFORATE;
        /// <summary>
        /// did_CuttingTimePopup resolves to 0x0500, outside the 0x0402–0x040F block of the other
        /// roles, so a range test over 0x04xx would not include it.
        /// </summary>
        public const ushort did_CuttingTimePopup = CMD_CUTTING_TIME;
        #endregion

        #region 引数
        /// <summary>プリセットに記録できる設定</summary>
        public static class PresetSettingArgument
        {
            /// <summary>カット押し付け力</summary>
            public const ushort CUT_FORCE = 0x0101;
            /// <summary>移動速度</summary>
            public const ushort CUT_SPEED = 0x0102;
            /// <summary>切込量</summary>
            public const ushort CUT_OFFSET = 0x0103;
            /// <summary>上げ速度</summary>
            public const ushort CUT_UP_SPEED = 0x0104;
            /// <summary>形状置き換え</summary>
            public const ushort CUT_QUALITY = 0x010B;
        }
        /// <summary>メニューモードで設定された作業原点</summary>
        public static class SetupSheetTypeArgument
        {
            /// <summary>ロール原点とエッジセンサー</summary>
            public const ushort EDGE = 0x0101;

            /// <summary>左上原点</summary>
            public const ushort PIECE = 0x0102;

            /// <summary>ロール原点と交点センサー</summary>
            public const ushort ROLL = 0x0001;
        }
        /// <summary>テスト切りパターン</summary>
        public static class TestPatternArgument
        {
            /// <summary>CrossSquareCircle</summary>
            public const ushort TESTCUT_CROSSSQUARECIRCLE = 0x2000;

            /// <summary>CircleSquare</summary>
            public const ushort TESTCUT_CIRCLESQUARE = 0x2001;

            /// <summary>ツール取付け位置補正</summary>
            public const ushort TESTCUT_CROPTOOLADJUST = 0x2002;

            /// <summary>カットヘッド補正情報取得用パターン1</summary>
            public const ushort TESTCUT_SERVICE_CALIB_DATA1 = 0x2003;

            /// <summary>カットヘッド補正情報取得用パターン2</summary>
            public const ushort TESTCUT_SERVICE_CALIB_DATA2 = 0x2004;

            /// <summary>自己カット</summary>
            public const ushort TESTCUT_SELF_CUT = 0x2005;
        }
        #endregion

        #endregion
    }

    /// <summary>Cut preset setting kinds (CutOnlyUICommand.PresetSettingArgument).</summary>
    public enum OperationCutConfigEnum : ushort
    {
        /// <summary>
        /// Each member equals its PresetSettingArgument value, so (ushort)CUT_QUALITY_ID gives
        /// 0x010B, the argument to send. The values run 0x0101–0x0104 and then jump to 0x010B, so
        /// they cannot be found by counting up from CUT_FORCE_ID.
        /// </summary>
        CUT_FORCE_ID = CutOnlyUICommand.PresetSettingArgument.CUT_FORCE,
        CUT_SPEED_ID = CutOnlyUICommand.PresetSettingArgument.CUT_SPEED,
        CUT_OFFSET_ID = CutOnlyUICommand.PresetSettingArgument.CUT_OFFSET,
        CUTUP_SPEED_ID = CutOnlyUICommand.PresetSettingArgument.CUT_UP_SPEED,
        /// <summary>
        /// default(OperationCutConfigEnum) is 0, which matches no member, so an unset field reads
        /// as an undefined setting kind.
        /// </summary>
        CUT_QUALITY_ID = CutOnlyUICommand.PresetSettingArgument.CUT_QUALITY,
    }

    /// <summary>Sheet setup types (CutOnlyUICommand.SetupSheetTypeArgument).</summary>
    public enum OperationCutSheetEnum : ushort
    {
        /// <summary>
        /// ROLL is 0x0001, while EDGE and PIECE are 0x0101 and 0x0102, the same numbers as
        /// CUT_FORCE_ID and CUT_SPEED_ID. A raw ushort therefore names a sheet type only when it is
        /// known to come from the setup field. Declaration order does not affect the values, and
        /// default(OperationCutSheetEnum) is 0, which matches no member.
        /// </summary>
        ROLL = CutOnlyUICommand.SetupSheetTypeArgument.ROLL,
        EDGE = CutOnlyUICommand.SetupSheetTypeArgument.EDGE,
        PIECE = CutOnlyUICommand.SetupSheetTypeArgument.PIECE,
    }
}

/*
 * Holds the numeric identifiers for the flat table feature, function code 0x08, grouped by range:
 * 0x00xx change commands, 0x01xx state queries, 0x02xx information queries, 0x03xx operations and
 * 0x04xx printer settings, followed by the argument values some commands carry. The enums below
 * rename these constants, the shared command types and the function codes, each member defined
 * from a constant so the values stay in step. Several IDs reuse cut-only numbers, with 0x0402 to
 * 0x0406 appearing in both sets, so an ID means one command only together with its function code.
 */
namespace BrivaVo.Library
{
    /// <summary>
    /// フラットテーブルUIコマンド(機能番号0x08)のIDと引数
    /// </summary>
    public static class FlatTableUICommand
    {
        #region フラットテーブル

        #region UIコマンド

        /// <summary>機能番号</summary>
        public const byte FUNC_FLATTABLE = 0x08;
        /// <summary>作業原点</summary>
        public const ushort CMD_CHANGE_WORK_POSITION = 0x0000;
        /// <summary>テストパターン印刷位置</summary>
        public const ushort CMD_CHANGE_TEST_PRINT_POSITION = 0x0001;
        /// <summary>回転台モード設定</summary>
        public const ushort CMD_CHANGE_ROTARY_MODE = 0x0002;

        #endregion

        #region 状態取得

        /// <summary>作業原点</summary>
        public const ushort CMD_WORK_POSITION = 0x0100;
        /// <summary>テストパターン印刷位置</summary>
        public const ushort CMD_TEST_PRINT_POSITION = 0x0101;
        /// <summary>回転台モード設定</summary>
        public const ushort CMD_ROTARY_MODE = 0x0102;

        #endregion

        #region 情報取得

        /// <summary>ソケット長測定結果を取得</summary>
        public const ushort CMD_ACTUAL_HEIGHT = 0x0200;
        /// <summary>テーブルの初期位置</summary>
        public const ushort CMD_DEFAULT_WORK_POSITION = 0x0201;
        /// <summary>作業原点の確認位置</summary>
        public const ushort CMD_MARKER_POSITION = 0x0202;
        /// <summary>実際の加工対象物の長手方向</summary>
        public const ushort CMD_ACTUAL_ROTARY_WORK_LENGTH = 0x0203;
        /// <summary>作業テーブルの上限高さ</summary>
        public const ushort CMD_MAX_TABLE_HEIGHT = 0x0204;


        #endregion

        #region 操作コマンド

        /// <summary>ねこ移動</summary>
        public const ushort CMD_CURSOR_WORK_AREA = 0x0300;
        /// <summary>テーブル上下動</summary>
        public const ushort CMD_UPDOWN_TABLE = 0x0301;
        /// <summary>ソケット自動セットアップ</summary>
        public const ushort CMD_TABLE_AUTO_SETUP = 0x0302;
        /// <summary>作業範囲確定</summary>
        public const ushort CMD_DECIDE_WORK_AREA = 0x0303;
        /// <summary>テーブル位置調整メニューモード</summary>
        public const ushort CMD_TABLE_UPDOWN_MENU = 0x0304;
        /// <summary>回転台の回転</summary>
        public const ushort CMD_ROTATE_ROTARY = 0x0305;
        /// <summary>テーブルの移動</summary>
        public const ushort CMD_MOVE_TABLE_TO = 0x0306;
        /// <summary>テストパターンの印刷位置</summary>
        public const ushort CMD_TEST_PRINT_POS_MENU = 0x0307;
        /// <summary>回転台調整用テストパターン印刷</summary>
        public const ushort CMD_ROTARY_TEST_PATTERN = 0x0308;
        /// <summary>テストパターンプレビュー</summary>
        public const ushort CMD_PREVIEW_PRINT_AREA = 0x0309;

        #endregion

        #region プリンタ設定

        /// <summary>加工高さ</summary>
        public const ushort CMD_WORK_HEIGHT = 0x0400;
        /// <summary>作業テーブル下限高さ</summary>
        public const ushort CMD_TABLE_AUTO_DOWN_HEIGHT = 0x0401;
        /// <summary>印刷開始前に設定値を確認する</summary>
        public const ushort CMD_CONFIRM_PER_PRINT = 0x0402;
        /// <summary>ヴィー音を鳴らす</summary>
        public const ushort CMD_PRINT_END_BEEP = 0x0403;
        /// <summary>テーブルクリアランス</summary>
        public const ushort CMD_CLEARANCE = 0x0404;
        /// <summary>真空吸着</summary>
        public const ushort CMD_VACUUM_POWER = 0x0405;
        /// <summary>印刷前の動作設定</summary>
        public const ushort CMD_ACTION_PRE_PRINTING = 0x0406;

        #endregion

        #endregion

        #region 引数

        /// <summary>プリセットに記録できる設定</summary>
        public static class PresetSettingArgument
        {
            /// <summary>加工位置</summary>
            public const ushort WORK_POSITION = 0x800;

            /// <summary>加工サイズ</summary>
            public const ushort WORK_SIZE = 0x801;

            /// <summary>加工高さ</summary>
            public const ushort TABLE_HEIGHT = 0x802;

            /// <summary>作業テーブル下限高さ</summary>
            public const ushort TABLE_AUTO_DOWN_HEIGHT = 0x803;

            /// <summary>回転台モード</summary>
            public const ushort ROTARY_MODE = 0x804;
        }
        /// <summary>テーブルの原点設定方法</summary>
        public static class SetupTypeArgument
        {
            /// <summary>右下原点を指定</summary>
            public const byte RIGHT_DOWN_POINT_SETUP_START = 0;

            /// <summary>左上原点を指定</summary>
            public const byte LEFT_UP_POINT_SETUP_START = 1;

            /// <summary>２点目の指定終了</summary>
            public const byte POINT_SETUP_END = 2;

            /// <summary>中央原点を指定</summary>
            public const byte CENTER_POINT_SETUP_START = 3;

            /// <summary>中左上基準原点を指定</summary>
            public const byte CENTERBASED_LEFT_UP_POINT_SETUP_START = 4;
        }

        /// <summary>テーブルの位置合せ動作</summary>
        public static class TableIniHeightArgument
        {
            /// <summary>上下動開始</summary>
            public const byte START_HEIGHT = 0;

            /// <summary>上下動終了</summary>
            public const byte END_HEIGHT = 1;
        }
        /// <summary>本体テーブルの吸着力</summary>
        public static class VacuumPowerArgument
        {
            /// <summary>固定</summary>
            public const byte VACUUM = 0;

            /// <summary>可変</summary>
            public const byte AUTO_CONTROL = 1;
        }
        /// <summary>作業原点引数</summary>
        public static class WorkAreaArgument
        {
            /// <summary>右下基準の座標</summary>
            public const byte RIGHT_DOWN_POINT = 0;

            /// <summary>左上基準の座標</summary>
            public const byte LEFT_UP_POINT = 1;
        }
        #endregion
    }

    /// <summary>
    /// Command types as FlatTableUICommandInterpreter names them. READBACK is the notify
    /// (ends with a 4-byte notify ID), UI_NOTIFY the nack bit (ends with a 2-byte reason).
    /// </summary>
    public enum IsUIReportEnum : byte
    {
        /// <summary>
        /// Each member is exactly the UICommand type constant on its right, so casting a member to
        /// byte gives the type byte. Meaning follows that constant; for example, UI_REPORT is the
        /// get type and DIRECT the set type.
        /// </summary>
        READBACK = UICommand.CMD_TYPE_NOTIFY,
        UI_NOTIFY = UICommand.CMD_TYPE_NACK,
        UI_REPORT = UICommand.CMD_TYPE_GET,
        REQUEST = UICommand.CMD_TYPE_REQ,
        DIRECT = UICommand.CMD_TYPE_SET,
        RESPONSE = UICommand.CMD_TYPE_ACK,
    }

    /// <summary>Function codes used by the flat table commands.</summary>
    public enum UIFunctionEnum : byte
    {
        /// <summary>
        /// コモン takes the common function code from CommonUICommand, and テープ is 0x08. UIRoleEnum
        /// values have to be read against one of these, because the same ushort names different
        /// commands under different function codes.
        /// </summary>
        コモン = CommonUICommand.FUNC_COMMON,
        テープ = FlatTableUICommand.FUNC_FLATTABLE,
    }

    /// <summary>
    /// Roles used by the flat table commands. The "_旧" roles are the change notifies.
    /// </summary>
    public enum UIRoleEnum : ushort
    {
        /// <summary>
        /// 高位レベル is a command ID defined in CommonUICommand rather than FlatTableUICommand, unlike
        /// every other role in this enum.
        /// </summary>
        高位レベル = CommonUICommand.CMD_PRESET_SETTING,
        /// <summary>
        /// This member is 0x0000, so default(UIRoleEnum) and any unassigned field equal it, and
        /// zero cannot be used to mean no role.
        /// </summary>
        テープ_取得コマンド_印字エリア_旧 = FlatTableUICommand.CMD_CHANGE_WORK_POSITION,
        /// <summary>
        /// The _旧 roles cover the work-position and rotary-mode change commands, 0x0000 and 0x0002.
        /// No flat table member here names CMD_CHANGE_TEST_PRINT_POSITION 0x0001,
        /// CMD_TEST_PRINT_POSITION 0x0101 or CMD_TEST_PRINT_POS_MENU 0x0307.
        /// </summary>
        テープ_取得コマンド_スキュー撤去調整_旧 = FlatTableUICommand.CMD_CHANGE_ROTARY_MODE,
        テープ_取得コマンド_印字エリア = FlatTableUICommand.CMD_WORK_POSITION,
        テープ_取得コマンド_スキュー撤去調整 = FlatTableUICommand.CMD_ROTARY_MODE,
        /// <summary>
        /// Match roles to commands by the constant on the right rather than by the Japanese name:
        /// 現在位置 sends CMD_ACTUAL_HEIGHT, 0x0200, the socket length measurement result.
        /// </summary>
        テープ_取得コマンド_現在位置 = FlatTableUICommand.CMD_ACTUAL_HEIGHT,
        テープ_取得コマンド_印字原点 = FlatTableUICommand.CMD_DEFAULT_WORK_POSITION,
        テープ_取得コマンド_呼出印 = FlatTableUICommand.CMD_MARKER_POSITION,
        テープ_取得コマンド_２軸印字長さ = FlatTableUICommand.CMD_ACTUAL_ROTARY_WORK_LENGTH,
        テープ_取得コマンド_最大位置 = FlatTableUICommand.CMD_MAX_TABLE_HEIGHT,
        /// <summary>
        /// The 要求コマンド roles take the 0x03xx operation IDs in order except 0x0307, so they run
        /// 0x0300–0x0306 and then 0x0308–0x0309.
        /// </summary>
        テープ_要求コマンド_印字原点再調整_右下点セット開始 = FlatTableUICommand.CMD_CURSOR_WORK_AREA,
        テープ_要求コマンド_段差移動 = FlatTableUICommand.CMD_UPDOWN_TABLE,
        テープ_要求コマンド_クリアランス調整 = FlatTableUICommand.CMD_TABLE_AUTO_SETUP,
        テープ_要求コマンド_印字エリア決定 = FlatTableUICommand.CMD_DECIDE_WORK_AREA,
        テープ_要求コマンド_移動メニュー = FlatTableUICommand.CMD_TABLE_UPDOWN_MENU,
        テープ_要求コマンド_スキュー撤去 = FlatTableUICommand.CMD_ROTATE_ROTARY,
        テープ_要求コマンド_テーブル移動 = FlatTableUICommand.CMD_MOVE_TABLE_TO,
        テープ_要求コマンド_スキュー撤去テストパターン = FlatTableUICommand.CMD_ROTARY_TEST_PATTERN,
        テープ_要求コマンド_印字エリアプレビュー = FlatTableUICommand.CMD_PREVIEW_PRINT_AREA,
        /// <summary>
        /// From here each printer setting appears twice, as a 取得コマンド and a 設定コマンド member with one
        /// value; for example, both 印字高さ members are 0x0400. The role alone therefore cannot tell a
        /// get from a set, so that has to come from elsewhere, such as the command type.
        /// Enum.ToString and Enum.GetName may return either alias for such a value, and a switch
        /// cannot list both aliases as separate case labels.
        /// </summary>
        テープ_取得コマンド_印字高さ = FlatTableUICommand.CMD_WORK_HEIGHT,
        テープ_取得コマンド_下降開始位置 = FlatTableUICommand.CMD_TABLE_AUTO_DOWN_HEIGHT,
        テープ_取得コマンド_印字時確認 = FlatTableUICommand.CMD_CONFIRM_PER_PRINT,
        テープ_取得コマンド_完了音 = FlatTableUICommand.CMD_PRINT_END_BEEP,
        テープ_取得コマンド_クリアランス調整 = FlatTableUICommand.CMD_CLEARANCE,
        テープ_取得コマンド_テーブル吸着 = FlatTableUICommand.CMD_VACUUM_POWER,
        テープ_取得コマンド_印刷前処理 = FlatTableUICommand.CMD_ACTION_PRE_PRINTING,
        /// <summary>
        /// Each 設定コマンド member references the same FlatTableUICommand constant as its 取得コマンド twin
        /// above, so changing that constant moves both together.
        /// </summary>
        テープ_設定コマンド_印字高さ = FlatTableUICommand.CMD_WORK_HEIGHT,
        テープ_設定コマンド_下降開始位置 = FlatTableUICommand.CMD_TABLE_AUTO_DOWN_HEIGHT,
        テープ_設定コマンド_印字時確認 = FlatTableUICommand.CMD_CONFIRM_PER_PRINT,
        テープ_設定コマンド_完了音 = FlatTableUICommand.CMD_PRINT_END_BEEP,
        テープ_設定コマンド_クリアランス調整 = FlatTableUICommand.CMD_CLEARANCE,
        テープ_設定コマンド_テーブル吸着 = FlatTableUICommand.CMD_VACUUM_POWER,
        テープ_設定コマンド_印刷前処理 = FlatTableUICommand.CMD_ACTION_PRE_PRINTING,
    }

    /// <summary>Flat table preset setting kinds.</summary>
    public enum UIIDEnum : ushort
    {
        /// <summary>
        /// UIIDEnum values are flat table preset arguments written with three hex digits, so 0x800
        /// is 0x0800. They are argument values, not command IDs, and do not overlap the
        /// 0x0101–0x010B cut-only preset arguments.
        /// </summary>
        データ記憶_テープ_幅処理 = FlatTableUICommand.PresetSettingArgument.WORK_POSITION,
        データ記憶_テープ_長さ処理 = FlatTableUICommand.PresetSettingArgument.WORK_SIZE,
        /// <summary>
        /// TABLE_HEIGHT 0x802 and the command CMD_WORK_HEIGHT 0x0400 are both described as 加工高さ,
        /// but one is a preset argument and the other a command ID, so they are not
        /// interchangeable.
        /// </summary>
        データ記憶_平面_位置処理 = FlatTableUICommand.PresetSettingArgument.TABLE_HEIGHT,
        データ記憶_自動下降 = FlatTableUICommand.PresetSettingArgument.TABLE_AUTO_DOWN_HEIGHT,
        /// <summary>
        /// This preset argument is ROTARY_MODE, 0x804, whereas UIRoleEnum.テープ_取得コマンド_スキュー撤去調整 is
        /// the command 0x0102; the names are alike, but the enums and values differ.
        /// </summary>
        スキュー撤去調整 = FlatTableUICommand.PresetSettingArgument.ROTARY_MODE,
    }
}

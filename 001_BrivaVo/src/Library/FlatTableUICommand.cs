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
}

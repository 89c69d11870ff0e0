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
}

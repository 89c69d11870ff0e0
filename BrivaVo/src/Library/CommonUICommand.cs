/*
 * Holds the numeric IDs of the common UI command set, which has function number 0x01, and the
 * argument values that certain commands take. Command IDs are 16-bit, and the high byte marks the
 * group: 0x00xx change notices, 0x01xx state reads, 0x02xx information reads, 0x03xx operations,
 * 0x04xx printer settings and 0x05xx device counters. Each change notice shares its low byte with
 * the state read of the same name, so CMD_CHANGE_JOB_SIZE 0x000A and CMD_JOB_SIZE 0x010A differ
 * only by 0x0100. Each nested class uses one type for all its values, either byte, ushort or uint,
 * and their ranges can have gaps or spans: CleaningSequenceArgument has no 2, and the detail
 * entries of PresetSettingArgument run from 0x102 to 0x122, 33 slots. Every member is const, so
 * the values are compiled into the code that uses them, and changing one has no effect there until
 * that code is rebuilt.
 */
namespace BrivaVo.Library
{
    /// <summary>
    /// 共通UIコマンド(機能番号0x01)のIDと引数
    /// </summary>
    public static class CommonUICommand
    {
        /// <summary>機能番号</summary>
        public const byte FUNC_COMMON = 0x01;
        #region 共通

        #region UIコマンド

        /// <summary>UI状態</summary>
        public const ushort CMD_CHANGE_UI_STATE = 0x0000;
        /// <summary>警告</summary>
        public const ushort CMD_CHANGE_WARNING = 0x0001;
        /// <summary>外部デバイス</summary>
        public const ushort CMD_CHANGE_EXTERNAL_DEVICE = 0x0002;
        /// <summary>インクIC状態</summary>
        public const ushort CMD_CHANGE_INK_SUPPLY_UNIT_STATUS = 0x0003;
        /// <summary>センサー状態</summary>
        public const ushort CMD_CHANGE_SENSOR_STATUS = 0x0004;
        /// <summary>動作状態</summary>
        public const ushort CMD_CHANGE_PROGRESS = 0x0005;
        /// <summary>作業エリア</summary>
        public const ushort CMD_CHANGE_WORK_AREA = 0x0006;
        /// <summary>廃液ボトル状態</summary>
        public const ushort CMD_CHANGE_DRAIN_BOTTLE_STATUS = 0x0007;
        /// <summary>ジョブ名</summary>
        public const ushort CMD_CHANGE_JOB_NAME = 0x0008;
        /// <summary>ジョブシート位置</summary>
        public const ushort CMD_CHANGE_JOB_SHEET = 0x0009;
        /// <summary>ジョブサイズ</summary>
        public const ushort CMD_CHANGE_JOB_SIZE = 0x000A;
        /// <summary>プリンタ内部フラグ</summary>
        public const ushort CMD_CHANGE_INTERNAL_FLAG = 0x000B;
        /// <summary>色情報</summary>
        public const ushort CMD_CHANGE_INK_SUPPLY_UNIT_INFO = 0x000C;
        /// <summary>カレントメディア情報</summary>
        public const ushort CMD_CHANGE_CURRENT_MEDIA = 0x000D;
        /// <summary>複数センサ調整結果</summary>
        public const ushort CMD_CHANGE_MULTI_SENSOR_ADJUST_RESULT = 0x000E;
        /// <summary>ジョブID</summary>
        public const ushort CMD_CHANGE_JOB_ID = 0x000F;
        /// <summary>自動検出結果</summary>
        public const ushort CMD_CHANGE_AUTO_DETECT_RESULT = 0x0010;

        #endregion

        #region 状態取得

        /// <summary>UI状態</summary>
        public const ushort CMD_UI_STATE = 0x0100;
        /// <summary>警告</summary>
        public const ushort CMD_WARNING = 0x0101;
        /// <summary>外部デバイス</summary>
        public const ushort CMD_EXTERNAL_DEVICE = 0x0102;
        /// <summary>インクIC状態</summary>
        public const ushort CMD_INK_SUPPLY_UNIT_STATUS = 0x0103;
        /// <summary>センサー状態</summary>
        public const ushort CMD_SENSOR_STATUS = 0x0104;
        /// <summary>動作状態</summary>
        public const ushort CMD_PROGRESS = 0x0105;
        /// <summary>作業エリア</summary>
        public const ushort CMD_WORK_AREA = 0x0106;
        /// <summary>廃液ボトル状態</summary>
        public const ushort CMD_DRAIN_BOTTLE_STATUS = 0x0107;
        /// <summary>ジョブ名</summary>
        public const ushort CMD_JOB_NAME = 0x0108;
        /// <summary>ジョブシート位置</summary>
        public const ushort CMD_JOB_SHEET = 0x0109;
        /// <summary>ジョブサイズ</summary>
        public const ushort CMD_JOB_SIZE = 0x010A;
        /// <summary>プリンタ内部フラグ</summary>
        public const ushort CMD_INTERNAL_FLAG = 0x010B;
        /// <summary>色情報</summary>
        public const ushort CMD_INK_SUPPLY_UNIT_INFO = 0x010C;
        /// <summary>カレントメディア情報</summary>
        public const ushort CMD_CURRENT_MEDIA = 0x010D;
        /// <summary>複数センサ調整結果</summary>
        public const ushort CMD_MULTI_SENSOR_ADJUST_RESULT = 0x010E;
        /// <summary>ジョブID</summary>
        public const ushort CMD_JOB_ID = 0x010F;
        /// <summary>自動検出結果</summary>
        public const ushort CMD_AUTO_DETECT_RESULT = 0x0110;

        #endregion

        #region 情報取得

        /// <summary>商品名</summary>
        public const ushort CMD_PRODUCT_NAME = 0x0200;
        /// <summary>ファーム情報</summary>
        public const ushort CMD_FIRMWARE_VERSION = 0x0201;
        /// <summary>解像度</summary>
        public const ushort CMD_DEVICE_DPI = 0x0202;
        /// <summary>ヘッド仕様情報</summary>
        public const ushort CMD_PRINT_HEADS = 0x0203;
        /// <summary>インク構成</summary>
        public const ushort CMD_INK_SUPPLY_UNIT_SLOTS = 0x0204;
        /// <summary>色情報</summary>
        public const ushort CMD_EXPECTED_INK = 0x0205;
        /// <summary>カレントプリセット情報</summary>
        public const ushort CMD_CURRENT_PRESET = 0x0206;
        /// <summary>ツールの位置取得</summary>
        public const ushort CMD_TOOL_POSITION = 0x0207;
        /// <summary>座標原点情報取得</summary>
        public const ushort CMD_SETUP_SHEET_TYPE = 0x0208;
        /// <summary>最後に受信した報知コマンド情報</summary>
        public const ushort CMD_LAST_BROADCAST_INDEX = 0x0209;
        /// <summary>代行報知コマンド情報</summary>
        public const ushort CMD_BROADCAST_COMMAND = 0x020A;
        /// <summary>インクIC情報</summary>
        public const ushort CMD_INK_IC_INFO = 0x020B;
        /// <summary>作業可能範囲</summary>
        public const ushort CMD_ACTUAL_WORK_AREA = 0x020C;
        /// <summary>電池状態</summary>
        public const ushort CMD_BATTERY_STATUS = 0x020D;
        /// <summary>上限位置</summary>
        public const ushort CMD_LIMIT_POSITION = 0x020E;
        /// <summary>環境温度</summary>
        public const ushort CMD_ENVIRONMENTAL_TEMPERATURE = 0x020F;

        #endregion

        #region 操作コマンド

        /// <summary>電源ON</summary>
        public const ushort CMD_SUB_POWER_ON = 0x0300;
        /// <summary>電源OFF</summary>
        public const ushort CMD_SUB_POWER_OFF = 0x0301;
        /// <summary>メディアセット</summary>
        public const ushort CMD_SETUP_SHEET = 0x0302;
        /// <summary>メディア取出し</summary>
        public const ushort CMD_UN_SETUP_SHEET = 0x0303;
        /// <summary>メンテナンス動作</summary>
        public const ushort CMD_MAINTENANCE_SEQUENCE = 0x0304;
        /// <summary>テストパターン</summary>
        public const ushort CMD_TEST_PATTERN = 0x0305;
        /// <summary>一時停止</summary>
        public const ushort CMD_PAUSE_JOB = 0x0306;
        /// <summary>印刷再開</summary>
        public const ushort CMD_RESUME_JOB = 0x0307;
        /// <summary>印刷停止</summary>
        public const ushort CMD_CANCEL_JOB = 0x0308;
        /// <summary>スリープタイマーのリセット</summary>
        public const ushort CMD_RESET_SLEEP_TIMER = 0x0309;
        /// <summary>プリセット呼出し</summary>
        public const ushort CMD_LOAD_PRESET = 0x030A;
        /// <summary>プリセット保存</summary>
        public const ushort CMD_SAVE_PRESET = 0x030B;
        /// <summary>x,y ねこ移動</summary>
        public const ushort CMD_MOVE_CURSOR = 0x030C;
        /// <summary>x,y 起点設定</summary>
        public const ushort CMD_BASE_POINT = 0x030D;
        /// <summary>メンテナンス動作復帰</summary>
        public const ushort CMD_RESUME_SEQUENCE = 0x030E;
        /// <summary>メンテナンス動作中止</summary>
        public const ushort CMD_CANCEL_SEQUENCE = 0x030F;
        /// <summary>工場出荷時設定</summary>
        public const ushort CMD_FACTORY_DEFAULT = 0x0310;
        /// <summary>メニューモードへの出入り</summary>
        public const ushort CMD_MENU = 0x0311;
        /// <summary>ファームウェア更新</summary>
        public const ushort CMD_UPDATE_MODE = 0x0312;
        /// <summary>サービスコールモードへの出入り</summary>
        public const ushort CMD_EXIT_REQUEST = 0x0313;
        /// <summary>自動検出</summary>
        public const ushort CMD_AUTO_DETECT = 0x0314;
        /// <summary>複数センサ調整</summary>
        public const ushort CMD_MULTI_SENSOR_ADJUST = 0x0315;
        /// <summary>プリセット複製</summary>
        public const ushort CMD_COPY_PRESET = 0x0316;
        /// <summary>プリセット削除</summary>
        public const ushort CMD_DELETE_PRESET = 0x0317;

        #endregion

        #region プリンタ設定

        /// <summary>メディア間隔調整</summary>
        public const ushort CMD_MEDIA_GAP_ADJUST = 0x0400;
        /// <summary>メディア間隔調整</summary>
        public const ushort CMD_MEDIA_GAP_ADJUST_DETAIL = 0x0401;
        /// <summary>フィード補正情報</summary>
        public const ushort CMD_FEED_CALIBRATION = 0x0402;
        /// <summary>スキャン方向補正情報</summary>
        public const ushort CMD_SCAN_INTERVAL = 0x0403;
        /// <summary>真空吸着</summary>
        public const ushort CMD_SHEET_VACUUM = 0x0404;
        /// <summary>切削距離</summary>
        public const ushort CMD_SCAN_MOTION_TYPE = 0x0405;
        /// <summary>スリープ時間設定</summary>
        public const ushort CMD_SLEEP_INTERVAL = 0x0406;
        /// <summary>DATA LEDボタンの機能設定</summary>
        public const ushort CMD_DATA_PORT = 0x0407;
        /// <summary>定期クリーニング動作の実行条件</summary>
        public const ushort CMD_PERIODIC_CLEANING_TERM = 0x0408;
        /// <summary>プリセット設定</summary>
        public const ushort CMD_PRESET_SETTING = 0x0409;
        /// <summary>インク切れ時に一時停止</summary>
        public const ushort CMD_PAUSE_JOB_BY_INK_EMPTY = 0x040A;
        /// <summary>シリアル番号</summary>
        public const ushort CMD_PRODUCT_SERIAL_NUMBER = 0x040B;
        /// <summary>装填済みインク情報</summary>
        public const ushort CMD_INSTALLED_INK = 0x040C;
        /// <summary>ユーザータイム設定</summary>
        public const ushort CMD_USER_TIME = 0x040D;
        /// <summary>ヘッドの循環間隔設定</summary>
        public const ushort CMD_CIRCULATION_INTERVAL = 0x040E;
        /// <summary>予約</summary>
        public const ushort RESERVED0 = 0x040F;
        /// <summary>IP設定</summary>
        public const ushort CMD_DHCP = 0x0410;
        /// <summary>PEOSの処理のON/OFF</summary>
        public const ushort CMD_PEOS_SYSTEM_SWITCH = 0x0411;
        /// <summary>センサーのLED手動調整</summary>
        public const ushort CMD_MULTI_SENSOR_MANUAL_LED = 0x0412;
        /// <summary>検査印刷の実行リクエスト</summary>
        public const ushort CMD_REQUEST_TEST_PRINT = 0x0413;
        /// <summary>報知種別指定</summary>
        public const ushort CMD_BROADCAST_INDEX = 0x0414;
        /// <summary>UI状態報知のIndex指定</summary>
        public const ushort CMD_UI_STATE_INDEX = 0x0415;

        #endregion

        #region 装置情報

        /// <summary>スキャンモータ走行距離</summary>
        public const ushort CMD_SCAN_MOTOR_DISTANCE = 0x0500;
        /// <summary>フィードモータ回転量</summary>
        public const ushort CMD_FEED_MOTOR_DISTANCE = 0x0501;
        /// <summary>電源オン回数</summary>
        public const ushort CMD_SUB_POWER_ON_COUNT = 0x0502;
        /// <summary>電源オン時間</summary>
        public const ushort CMD_SUB_POWER_ON_TIME = 0x0503;
        /// <summary>スリープ時間</summary>
        public const ushort CMD_SLEEP_TIME = 0x0504;
        /// <summary>最高温度</summary>
        public const ushort CMD_HIGHEST_TEMPERATURE = 0x0505;
        /// <summary>最低温度</summary>
        public const ushort CMD_LOWEST_TEMPERATURE = 0x0506;
        /// <summary>NVRAM更新回数</summary>
        public const ushort CMD_PUT_NVRAM_COUNT = 0x0507;
        /// <summary>サービスコール番号</summary>
        public const ushort CMD_SERVICECALL_COUNT = 0x0508;
        /// <summary>サービスコール番号ログ</summary>
        public const ushort CMD_SERVICECALL_LOG = 0x0509;
        /// <summary>スキャンモータ温度超過エラー回数</summary>
        public const ushort CMD_SCAN_MOTOR_ERROR_COUNT = 0x050A;
        /// <summary>フィードモータ温度超過エラー回数</summary>
        public const ushort CMD_FEED_MOTOR_ERROR_COUNT = 0x050B;
        /// <summary>高温異常停止回数</summary>
        public const ushort CMD_HIGH_TEMPERATURE_ERROR_COUNT = 0x050C;
        /// <summary>低温異常停止回数</summary>
        public const ushort CMD_LOW_TEMPERATURE_ERROR_COUNT = 0x050D;
        /// <summary>ヘッド乾燥停止回数</summary>
        public const ushort CMD_PRINT_HEAD_DRYUP_ERROR_COUNT = 0x050E;
        /// <summary>キャップ開放開始回数</summary>
        public const ushort CMD_CAP_OPEN_START_COUNT = 0x050F;
        /// <summary>初吸引インク充てん日</summary>
        public const ushort CMD_FIRST_FILLINK_DATE = 0x0510;
        /// <summary>初吸引インク充てんバージョン</summary>
        public const ushort CMD_FIRST_FILLINK_VERSION = 0x0511;
        /// <summary>印刷動作時間</summary>
        public const ushort CMD_PRINTING_TIME = 0x0512;
        /// <summary>出力物点数</summary>
        public const ushort CMD_PRINTED_PAGES = 0x0513;
        /// <summary>出力物面積</summary>
        public const ushort CMD_PRINTED_AREA = 0x0514;
        /// <summary>拡張メンテナンス実施回数</summary>
        public const ushort CMD_ENHANCED_MAINTENANCE_COUNT = 0x0515;
        /// <summary>手拭きクリーニング実施回数</summary>
        public const ushort CMD_MANUAL_CLEANING_COUNT = 0x0516;
        /// <summary>手拭きクリーニング最終実施日</summary>
        public const ushort CMD_LAST_MANUAL_CLEANING_DATE = 0x0517;
        /// <summary>手拭きクリーニング後印刷動作時間</summary>
        public const ushort CMD_PRINTING_TIME_FROM_MANUAL_CLEANING = 0x0518;
        /// <summary>クリーニング最終実施日</summary>
        public const ushort CMD_LAST_CLEANING_DATE = 0x0519;
        /// <summary>循環動作最終実施日</summary>
        public const ushort CMD_LAST_CIRCULATE_DATE = 0x051A;
        /// <summary>クリーニング後印刷動作時間</summary>
        public const ushort CMD_PRINTING_TIME_FROM_CLEANING = 0x051B;
        /// <summary>通常クリーニング最終実施日</summary>
        public const ushort CMD_LAST_USUAL_CLEANING_DATE = 0x051C;
        /// <summary>ヘッド拭き回数</summary>
        public const ushort CMD_HEAD_WIPING_COUNT = 0x051D;
        /// <summary>クリーニング回数</summary>
        public const ushort CMD_CLEANING_COUNT = 0x051E;
        /// <summary>ヘッド交換回数</summary>
        public const ushort CMD_REPLACE_HEAD_COUNT = 0x051F;
        /// <summary>ヘッド相性設定回数</summary>
        public const ushort CMD_HEAD_RANK_SETTING_COUNT = 0x0520;
        /// <summary>充てん回数</summary>
        public const ushort CMD_SHOT_COUNT = 0x0521;
        /// <summary>印刷動作による消費量</summary>
        public const ushort CMD_CONSUMPTION_BY_PRINT = 0x0522;
        /// <summary>メンテナンス動作による消費量</summary>
        public const ushort CMD_CONSUMPTION_BY_MAINTENANCE = 0x0523;
        /// <summary>空打ち回数</summary>
        public const ushort CMD_EMPTY_COUNT = 0x0524;
        /// <summary>カートリッジ挿入回数</summary>
        public const ushort CMD_CARTRIDGE_INSERT_COUNT = 0x0525;
        /// <summary>カートリッジ相性設定回数</summary>
        public const ushort CMD_CARTRIDGE_INKMODE_SETTING_COUNT = 0x0526;
        /// <summary>循環回数</summary>
        public const ushort CMD_CIRCULATION_COUNT = 0x0527;
        /// <summary>液抜き回数</summary>
        public const ushort CMD_DISCHARGE_COUNT = 0x0528;
        /// <summary>インクワイパー拭き回数</summary>
        public const ushort CMD_WIPING_COUNT = 0x0529;
        /// <summary>注液ワイパー交換回数</summary>
        public const ushort CMD_REPLACE_WIPER_COUNT = 0x052A;
        /// <summary>キャップトップ交換回数</summary>
        public const ushort CMD_REPLACE_CAPTOP_COUNT = 0x052B;
        /// <summary>キャップトップ交換日</summary>
        public const ushort CMD_LAST_REPLACE_CAPTOP_DATE = 0x052C;
        /// <summary>印刷不可温度検知回数</summary>
        public const ushort CMD_UNPRINTABLE_TEMPERATURE_ALERT_COUNT = 0x052D;
        #endregion

        #endregion
        /// <summary>メンテナンス動作</summary>
        public static class CleaningSequenceArgument
        {
            /// <summary>手拭きクリーニング</summary>
            public const ushort CLEANING_MANUAL = 1;

            /// <summary>通常クリーニング</summary>
            public const ushort CLEANING_NORMAL = 3;

            /// <summary>中クリーニング</summary>
            public const ushort CLEANING_MEDIUM = 4;

            /// <summary>強クリーニング</summary>
            public const ushort CLEANING_POWERFUL = 5;

            /// <summary>特別クリーニング</summary>
            public const ushort CLEANING_SUPER = 6;
            
            /// <summary>循環動作</summary>
            public const ushort CIRCULATE_INK = 7;

            /// <summary>インクワイパー交換</summary>
            public const ushort REPLACE_WIPER = 8;

            /// <summary>キャップトップ交換</summary>
            public const ushort REPLACE_KNIFE = 9;

            /// <summary>廃液ボトル交換</summary>
            public const ushort DRAIN_BOTTLE = 10;

            /// <summary>液抜き</summary>
            public const ushort DISCHARGE_INK = 11;
        }

        /// <summary>Data Port の機能設定</summary>
        public static class DataPortArgument
        {
            /// <summary>MACアドレスを報知</summary>
            public const ushort MAC_ADDRESS = 0;

            /// <summary>IPアドレスを報知</summary>
            public const ushort IP_ADDRESS = 1;

            /// <summary>サブネットマスクを報知</summary>
            public const ushort SUBNET_MASK = 2;

            /// <summary>デフォルトゲートウェイを報知</summary>
            public const ushort DEFAULT_GATEWAY = 3;
        }
        /// <summary>液抜き（三段階クリーニング）回数</summary>
        public static class DischargeCountArgument
        {
            /// <summary>液抜き（1段目）回数</summary>
            public const ushort DISCHARGE_1 = 0;

            /// <summary>液抜き（2段目）回数</summary>
            public const ushort DISCHARGE_2 = 1;

            /// <summary>液抜き（3段目）回数</summary>
            public const ushort DISCHARGE_3 = 2;
        }
        /// <summary>廃液ボトル状態</summary>
        public static class DrainBottleStatusArgument
        {
            /// <summary>通常</summary>
            public const ushort NORMAL = 0;

            /// <summary>空</summary>
            public const ushort EMPTY = 1;

            /// <summary>取り外し中</summary>
            public const ushort REMOVED = 2;
        }
        /// <summary>外部デバイス</summary>
        public static class ExternalDeviceArgument
        {
            /// <summary>テイクアップユニット</summary>
            public const byte TAKEUP_UNIT = 0;

            /// <summary>オプション装備ドライヤー</summary>
            public const byte OPTION_DRYER = 1;
        }
        /// <summary>インクICボード</summary>
        public static class InkSupplyUnitStatusArgument
        {
            /// <summary>通常</summary>
            public const ushort NORMAL = 0;

            /// <summary>空</summary>
            public const ushort EMPTY = 1;
        }
        /// <summary>
        /// Gives the printer internal flags the item numbers 0 to 5, typed as byte like the other
        /// small index sets here, such as ExternalDeviceArgument and SensorStatusArgument. The
        /// numbers run with no gaps, so the next free one for a new item is 6. Each is a const, so
        /// code already built keeps the old number until it is rebuilt. Renumbering an existing
        /// item therefore leaves older builds using a different value for the same flag.
        /// </summary>
        public static class InternalFlagsArgument
        {
            /// <summary>メニューモード</summary>
            public const byte IN_MENU = 0;

            /// <summary>主電源のOFFを要求中</summary>
            public const byte SUB_POWER_OFF_REQUEST = 1;

            /// <summary>ビジー状態(内部フラグ)</summary>
            public const byte BUSY = 2;

            /// <summary>サービスコールモードの確認モード</summary>
            public const byte SERVICE_MODE_PROTECT = 3;

            /// <summary>プリンタの引数初期化状態</summary>
            public const byte SETUP = 4;

            /// <summary>サービスコールモード</summary>
            public const byte SERVICE_MODE = 5;
        }
        /// <summary>引数で指定可能な値</summary>
        public static class MenuArgument
        {
            /// <summary>メニューモードへ入る</summary>
            public const byte ENTER_MENU = 0;

            /// <summary>メニューモードから出る</summary>
            public const byte EXIT_MENU = 1;
        }
        /// <summary>ねこを動かす移動先</summary>
        public static class MoveCursorArgument
        {
            /// <summary>起点</summary>
            public const byte START = 0;

            /// <summary>終点</summary>
            public const byte END = 1;

            /// <summary>移動</summary>
            public const byte MOVE = 2;
        }

        /// <summary>定期クリーニングの動作モード</summary>
        public static class PeriodicCleaningTermModeArgument
        {
            /// <summary>使用しない</summary>
            public const ushort NONE = 0;

            /// <summary>ページ数指定</summary>
            public const ushort PAGE = 1;

            /// <summary>ページ数指定（インターバル）</summary>
            public const ushort INTERVAL_PAGE = 2;

            /// <summary>時間指定（インターバル）</summary>
            public const ushort INTERVAL_TIME = 3;
        }
        /// <summary>プリセット設定</summary>
        public static class PresetSettingArgument
        {
            /// <summary>プリセット名の設定</summary>
            public const ushort NAME = 0x100;   // 256

            /// <summary>メディア間設定</summary>
            public const ushort MEDIA_GAP_ADJUST = 0x101;

            /// <summary>メディア間隔調整（マットタイプ／詳細設定）</summary>
            public const ushort MEDIA_GAP_ADJUST_DETAIL_START = 0x102;

            /// <summary>メディア間隔調整（マットタイプ／詳細設定）</summary>
            public const ushort MEDIA_GAP_ADJUST_DETAIL_END = 0x122;

            /// <summary>フィード量調整</summary>
            public const ushort FEED_CALIBRATION = 0x123;

            /// <summary>スキャン方向補正</summary>
            public const ushort SCAN_INTERVAL = 0x124;

            /// <summary>真空吸着</summary>
            public const ushort SHEET_VACUUM = 0x125;

            /// <summary>印刷動作時の移動距離調整</summary>
            public const ushort SCAN_MOTION_TYPE = 0x126;

            /// <summary>複数センサ調整</summary>
            public const ushort MULTI_SENSOR_ADJUST_RESULT = 0x127;

            /// <summary>プリセットのブックマーク情報</summary>
            public const ushort BOOKMARK_FLAG = 0x128;
        }
        /// <summary>切削距離</summary>
        public static class ScanMotionTypeArgument
        {
            /// <summary>データ幅</summary>
            public const byte DATA_WIDTH = 0;

            /// <summary>媒体サイズ</summary>
            public const byte SHEET_WIDTH = 1;

            /// <summary>最大移動幅</summary>
            public const byte ENTIRE_AREA = 2;
        }
        /// <summary>複数センサ調整結果</summary>
        public static class SensorAdjustResultArgument
        {
            /// <summary>失敗</summary>
            public const uint FAILED = 0;

            /// <summary>成功</summary>
            public const uint SUCCESS = 1;

            /// <summary>未調整</summary>
            public const uint NONE = 2;
        }
        /// <summary>センサー状態</summary>
        public static class SensorStatusArgument
        {
            /// <summary>ピンチレバー</summary>
            public const byte PINCH_LEVER_UP = 0;

            /// <summary>プリントヘッドカバー</summary>
            public const byte OPEN_COVER = 1;

            /// <summary>リアセンサ</summary>
            public const byte REAR_PAPER = 2;

            /// <summary>フロントセンサ</summary>
            public const byte FRONT_PAPER = 3;

            /// <summary>メディア幅</summary>
            public const byte PAPER_SIDE = 4;

            /// <summary>ツール位置</summary>
            public const byte ORIGIN = 5;

            /// <summary>テーブル下限</summary>
            public const byte HEAD_LOW = 6;

            /// <summary>テーブル上限</summary>
            public const byte HEAD_HIGH = 7;
        }
        /// <summary>メニューモードで設定された作業原点</summary>
        public static class SetupSheetArgument
        {
            /// <summary>ファンクション番号は0x08(FuncNumberFlatTable)であるが、ファンクション番号が指定された場合も、共通UIコマンドが送られてくる。</summary>
            public const ushort NORMAL = 0;
        }
        /// <summary>FBの真空吸着強度。</summary>
        public static class SheetVacuumArgument
        {
            /// <summary>自動</summary>
            public const byte AUTO = 0xff;

            /// <summary>高負荷自動</summary>
            public const byte AUTO_HIGH = 0xfe;
        }
        /// <summary>テストパターンの種類</summary>
        public static class TestPatternArgument
        {
            /// <summary>ノズルチェックパターン</summary>
            public const uint NOZZLE_CHECK = 0;

            /// <summary>メディア間隔調整パターン</summary>
            public const uint MEDIA_GAP = 1;

            /// <summary>メディア間隔詳細設定パターン</summary>
            public const uint MEDIA_GAP_DETAIL = 2;

            /// <summary>補正情報印刷用パターン</summary>
            public const uint CALIBRATION = 3;

            /// <summary>動作情報レポートパターン</summary>
            public const uint SYSTEM_REPORT = 4;

            /// <summary>メディア送り長メモパターン</summary>
            public const uint SHEET_LENGTH_MEMO = 5;

            /// <summary>ノズルマスク印刷パターン</summary>
            public const uint NOZZLE_MASK = 6;

            /// <summary>ノズルチェックパターン（ダークカラー背景印刷）</summary>
            public const uint NOZZLE_CHECK_ON_BLACK = 7;
        }

        /// <summary>警告</summary>
        public static class WarningArgument
        {
            /// <summary>廃液ボトル交換を促す警告</summary>
            public const byte DRAIN_BOTTLE = 0;

            /// <summary>クリーニングを促す警告</summary>
            public const byte MANUAL_CLEANING = 1;

            /// <summary>ワイパー交換を促す警告</summary>
            public const byte WIPER_CHANGE = 2;

            /// <summary>ヘッド保護に伴う印刷停止が発生</summary>
            public const byte HEAD_PROTECTION = 3;
        }

        /// <summary>自動検出</summary>
        public static class AutoDetectArgument
        {
            /// <summary>媒体間隔検出</summary>
            public const byte MEDIA_GAP = 0;

            /// <summary>センサー調整（感度自動調整）</summary>
            public const byte CALIBRATION = 1;

            /// <summary>ノズルチェック</summary>
            public const byte NOZZLE_CHECK = 2;

            /// <summary>媒体間隔検出とセンサー調整を実行</summary>
            public const byte ALL = 3;
        }

        /// <summary>クリーニング回数取得で指定可能な値</summary>
        public static class CleaningCountArgument
        {
            /// <summary>通常</summary>
            public const ushort NORMAL = 0;

            /// <summary>中</summary>
            public const ushort MEDIUM = 1;

            /// <summary>強</summary>
            public const ushort POWERFUL = 2;

            /// <summary>特別</summary>
            public const ushort SUPER = 3;

            /// <summary>軽</summary>
            public const ushort LIGHT = 4;
        }
    }
}

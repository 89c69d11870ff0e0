/*
 * Collects the numeric codes used for BD UI commands: FUNC_BD as a byte, command codes as ushort
 * constants, and nested static classes that hold the argument values for particular commands.
 * Nothing here runs; other classes read the constants, as BDWarning does when it maps its warning
 * keys to WarningArgument values. Every member is const, so the compiler copies each value into
 * the code that uses it, and a changed value only takes effect in assemblies that are rebuilt.
 */
namespace BrivaVo.BD
{
    /// <summary>
    /// UICommandをまとめたクラスです。整理用ですが、UICommandでは0x80以下の値がライブラリとして確保されています。
    /// </summary>
    public static class BDUICommand
    {
        /// <summary>
        /// FUNC_BD is a byte, unlike the ushort command codes below, so it fits wherever a single
        /// byte is expected.
        /// </summary>
        public const byte FUNC_BD = 0x80;

        #region  JOB設定
        /// <summary>
        /// Command codes fall into bands by their high byte (0x00xx, 0x01xx, 0x02xx, 0x03xx,
        /// 0x04xx, 0x05xx), and the regions do not follow those bands: 0x0202 sits between 0x0400
        /// and 0x0403 below. The compiler does not check const values for uniqueness, so a new code
        /// has to be checked by hand against every band.
        /// </summary>
        public const ushort CMD_CHANGE_REMAININGTIME_FOR_PERIODIC_CL = 0x0001;  // 非対応
        #endregion

        #region  機能設定
        #region  電源スケジュール
        public const ushort CMD_SLEEP_ENABLE = 0x0400;
        #endregion
        #region  消臭ヒーター
        public const ushort CMD_DEODORIZER_MODE = 0x0401;
        public const ushort CMD_DEODORIZER_DUTY = 0x0402;  // 非対応
        public const ushort CMD_DEODORIZER_SUSPEND_ENABLE = 0x0408;
        public const ushort CMD_DEODORIZER_SUSPEND_TIME = 0x0409;
        #endregion
        #region  フラッシングポジション調整
        public const ushort CMD_FLUSHING_POSITION_ADJUST = 0x0202;
        #endregion
        #region  反射強度
        public const ushort CMD_REFLECTION_INTENSITY = 0x0403;
        #endregion
        #region  状態参照
        /// <summary>
        /// This code has the same low byte as CMD_CHANGE_REMAININGTIME_FOR_PERIODIC_CL (0x0001) and
        /// differs from it only in the high byte.
        /// </summary>
        public const ushort CMD_REMAININGTIME_FOR_PERIODIC_CL = 0x0101;
        #endregion
        #region  吸引量
        public const ushort CMD_PUMP_TURN_COUNT = 0x0500;
        #endregion
        #region  払拭量
        public const ushort CMD_FELT_WIPING_COUNT = 0x0501;
        #endregion
        #region  計器
        #endregion
        #region  使用回数
        #region  フェルト交換回数
        public const ushort CMD_REPLACE_FELT_COUNT = 0x0502;
        #endregion
        #region  定時クリーニング回数
        public const ushort CMD_CLEANING_COUNT_FROM_MANUAL_CLEANING = 0x0503;
        #endregion
        #region  UVランプ
        public const ushort CMD_UV_LAMP_MANUAL_CLEANING_COUNT = 0x0504;
        public const ushort CMD_UV_LAMP_TURN_ON_COUNT = 0x0505;
        #endregion
        #endregion
        #region  インク経路切替機構(BD)
        public const ushort CMD_INKMODE_IN_TUBE = 0x0203;
        #endregion
        #region  インク品質向上
        #region  インク沈降撹拌
        public const ushort CMD_CLEAR_INK_SHAKE = 0x0300;  // 非対応
        #endregion
        #endregion
        #region  調整
        #region  プリントオフセット
        public const ushort CMD_ADJUST_MOVE_CURSOR = 0x0301;  // 非対応
        #endregion

        #region  CRカッターユニット調整
        public const ushort CMD_CLEANING_UNIT_POS_ADJUST = 0x0302;  // 非対応
        #endregion

        #region  センサー位置調整
        public const ushort CMD_MARKER_POS_ADJUST = 0x0303;  // 非対応
        #endregion

        #region  設置Pos.調整
        public const ushort CMD_CAMERA_LOCATION = 0x0304;  // 非対応
        #endregion
        #endregion
        #region  ノズルチェック印刷向き
        public const ushort CMD_NOZZLE_CHECK_PRINT_DIRECTION = 0x0404;
        #endregion
        #region  ヘッドランク
        public const ushort CMD_HEAD_RANK = 0x0405;
        #endregion
        #region  調整済
        /// <summary>
        /// No constant in this class takes 0x0406, so the 0x04xx codes run from 0x0400 to 0x0405
        /// and then from 0x0407 to 0x040A.
        /// </summary>
        public const ushort CMD_INITIAL_ADJUSTED = 0x0407;
        #endregion
        #region  クリーニングユニット使用
        public const ushort CMD_USE_CLEANING_UNIT = 0x040A;
        #endregion
        #endregion

        #region  プリセット設定
        #endregion
        #region プリセット設定引数
        /// <summary>
        /// Every value in this class and in MaintenanceSequenceArgument has the 0x8000 bit set.
        /// That keeps them above every CMD_ code in this file, the highest of which is 0x0505.
        /// </summary>
        public static class PresetSettingArgument
        {
            public const ushort REFLECTION_INTENSITY = 0x8000; // 反射強度
        }
        #endregion
        #region  緊急メンテナンス
        #endregion
        #region 緊急メンテナンス引数
        /// <summary>
        /// The three paired entries differ only in the lowest bit: WPR takes the even value and WGL
        /// the odd one (0x8006/0x8007, 0x8026/0x8027, 0x8046/0x8047). The REPLACE_ and UVLAMP_
        /// entries each take a single value from 0x8061 upward.
        /// </summary>
        public static class MaintenanceSequenceArgument
        {
            /// <summary>
            /// インク充填
            /// </summary>
            public const ushort FILL_INK_EUV5_WPR = 0x8006;
            /// <summary>
            /// インク充填
            /// </summary>
            public const ushort FILL_INK_EUV5_WGL = 0x8007;
            /// <summary>
            /// クリーニング
            /// </summary>
            public const ushort WASH_HEAD_EUV5_WPR = 0x8026;
            /// <summary>
            /// クリーニング
            /// </summary>
            public const ushort WASH_HEAD_EUV5_WGL = 0x8027;
            /// <summary>
            /// 吸引量のみ
            /// </summary>
            public const ushort PUMP_UP_EUV5_WPR = 0x8046;
            /// <summary>
            /// 吸引量のみ
            /// </summary>
            public const ushort PUMP_UP_EUV5_WGL = 0x8047;
            public const ushort REPLACE_FELT = 0x8061;
            public const ushort REPLACE_CAPTOP = 0x8062;
            public const ushort REPLACE_ROTARY = 0x8064;
            public const ushort UVLAMP_MANUAL_CLEANING = 0x8068;
        }
        #endregion
        #region  カット調整
        #endregion
        #region  カット調整引数
        /// <summary>
        /// AdjustPositionArgument and ClearInkShakeArgument both use 0x00 for START and 0x01 for
        /// END, so a bare byte does not show which set it came from; only the enclosing class name
        /// keeps them apart in code.
        /// </summary>
        public static class AdjustPositionArgument
        {
            public const byte START = 0x00; // 一回目のテストカット要求
            public const byte END = 0x01; // 二回目以降のテストカットレスポンス
            public const byte CANCEL = 0x02; // 調整完了で、結果をPrinterへ返却
        }
        #endregion
        #region  エアーカット位置調整
        #endregion
        #region  センサカーサル位置調整
        #endregion
        #region  センサカーサル位置調整引数
        public static class CropSensorCursorArgument
        {
            public const byte FIND_TEST = 0x00; // カットテスト 白紙検出調整
            public const byte CUT_ONLY_CHECK = 0x01; // カットテスト カット切れ確認
        }
        #endregion
        #region  ポンプ回転量
        #endregion
        #region  ポンプ回転量引数
        /// <summary>
        /// These two values are ushort, unlike the byte-sized argument sets around them.
        /// </summary>
        public static class PumpTurnCountArgument
        {
            public const ushort SUCTION = 0x0000; // 吸引量
            public const ushort CIRCULATION = 0x0001; // 払拭量
        }
        #endregion
        #region  テストパターン印刷
        #endregion
        #region  ノズルチェック印刷
        #endregion
        #region  テストパターン印刷引数
        public static class TestPatternArgument
        { // 非対応
            /// <summary>
            /// AR_MARKER is declared uint even though 255 would fit in a byte. A uint constant has
            /// no implicit conversion to byte or ushort, so a cast is needed wherever those types
            /// are expected.
            /// </summary>
            public const uint AR_MARKER = 255; // ARマーカー
        }
        #endregion
        #region  LED OFF
        #endregion
        #region  熱源位置調整
        #endregion
        #region  ARマーカー位置調整
        #endregion

        #region  ミニ定期清掃
        #endregion
        #region  ノズルチェック
        #endregion
        #region  HDイニシャル
        #endregion
        #region  費用計算用値設定
        #endregion
        #region インク沈降教完了引数
        public static class ClearInkShakeArgument
        {
            public const byte START = 0x00; // インク沈降撹拌 開始指示
            public const byte END = 0x01; // インク沈降撹拌 完了指示
        }
        #endregion
        #region  部品交換
        #endregion
        #region 交換可部品引数
        /// <summary>
        /// BDWarning uses each of these six values as the notification ID for the matching
        /// B_WARNING_ parameter key. The byte is widened to uint in its dictionary and then cast to
        /// int, so TIME_FOR_REPLACE_FELT is sent as 4.
        /// </summary>
        public static class WarningArgument
        {
            public const byte TIME_FOR_REPLACE_FELT = 0x04;
            public const byte TIME_FOR_REPLACE_CAPTOP = 0x05;
            /// <summary>
            /// 非対応
            /// </summary>
            public const byte EXPIRED_INK = 0x06;
            public const byte INK_SHAKE = 0x07;
            public const byte TIME_FOR_FORCE_MANUAL_CL = 0x08;
            public const byte TIME_FOR_UVLAMP_MANUAL_CL = 0x09;
        }
        #endregion
        #region  デオドラヒーター設定
        #endregion
        #region  クリーニングポジション調整(BD)
        #endregion
        #region  個別保存先設定(BD)
        #endregion
        #region  用紙情報設定(BD)
        #endregion
        #region  インク確保(BDMj)
        #endregion
        #region  切替型用紙設定(BDLf)
        #endregion
        #region センサー状態
        #region 引数
        /// <summary>
        /// The values are sparse (0x00, 0x03, 0x05), and the gaps between them have no names in
        /// this class.
        /// </summary>
        public static class ExSensorStatusArgument
        {
            public const byte OPEN_FRONT_COVER = 0x00;        // 前カバーが空いているか
            public const byte HEAD_REFRESHER_EXIST = 0x03;    // ヘッドリフレッシャーがシールしているか
            public const byte DRAIN_BOTTLE_EXIST = 0x05;      // ドレインボトルがセットされているか
        }
        #endregion
        #endregion

        #region  ダミーUICommand
        #endregion

        #region  フェルト払拭量
        #endregion
        #region  ノズルチェック印刷向き
        #endregion
        #region  緊急メンテナンス
        #endregion
        #region  メディア
        #endregion
        #region  吸引チューブ払拭量
        #endregion
        #region  インク有効期限切れ確認
        #endregion
        #region  ヘッド位置調整annotation
        #endregion
        #region  ヘッド位置調整
        #endregion
        #region  左右マージン検出
        #endregion
        #region  定期クリーニング注記
        #endregion
    }
}

/*
 * Extends the shared UI packet interpreter for the resin feature. It trims each argument to its
 * payload and, for function code 0x04, names the operation and decodes any values into the JObject
 * the base class returns. Get and set requests for heater-, type- or preheat-specific roles
 * rebuild the hex-suffixed operation names that ResinUICommandGenerator translates, such as the
 * heater word formatted as four hex digits. Value-carrying packets (type 0 or bit 0x40) must match
 * each role's exact payload length before values are added. Heater-indexed values are keyed by the
 * decimal heater number.
 */
using Newtonsoft.Json.Linq;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// UI通信パケット解析クラス
    /// </summary>
    public class ResinUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResinUICommandInterpreter() : base() { }

        /// <summary>
        /// UI通信パケットを解析する
        /// </summary>
        /// <param name="type">通信種別</param>
        /// <param name="func">機能種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        /// <param name="arrivalTime">到達時間</param>
        /// <returns>解析結果</returns>
        protected override JObject? InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // Parsing stops on a null base result, so resin keys are only added to packets the
            // base class accepted.
            var value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (null == value) { return value; }

            // 通信パケット内のデータサイズ、CRC / STXを除く
            int packetSize = argument.Length;
            // Same trimming rule as the print-only interpreter: 4 trailing bytes for type 0, or 2
            // when bit 0x20 is set.
            if (type == 0) { packetSize -= 4; }
            else if ((type & 32) != 0) { packetSize -= 2; }

            var packet = new byte[packetSize];
            Array.Copy(argument, 0, packet, 0, packetSize);

            // 感知清拭／アタッチメント種類取得リクエストコマンド
            if (func == 0x01) { InterpreterCommonUICommand(ref value, type, role, packet, arrivalTime, packetSize); }
            // 樹脂機能
            else if (func == 0x04) { InterpreterResinUICommand(ref value, type, role, packet, arrivalTime, packetSize); }

            return value;
        }

        /// <summary>
        /// UI通信パケットを解析する（共通エラー情報取得）
        /// コマンド 0x01～0xFF (0x0100以下) はプロダクトごとにすべて定義
        /// </summary>
        /// <param name="value">解析結果</param>
        /// <param name="type">通信種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        private static void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
        }

        /// <summary>
        /// UI通信パケットを解析する（樹脂機能）
        /// </summary>
        /// <param name="value">解析結果</param>
        /// <param name="type">通信種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        /// <param name="arrivalTime">到達時間</param>
        /// <param name="size">パケットサイズ</param>
        private static void InterpreterResinUICommand(ref JObject? value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            // Guards the nullable ref before any SetOperation or AddParams call.
            if (null == value) { return; }

            // 取得リクエスト
            if (0 != (type & 0x10))
            {
                // Get roles that carry an index rebuild the suffixed name only when the payload is
                // long enough; shorter payloads set no operation.
                switch (role)
                {
                    // ヒータステータス取得
                    case (ushort)CommandResinEnum.HEATER_STATUS:
                        if (2 <= size)
                        {
                            // The heater word at offset 0 becomes an uppercase 4-digit suffix.
                            // Heater 3 gives "GET_HEATER_STATUS_COMMAND_0003", the same form the
                            // generator's regex accepts.
                            var heater = GetWordParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.GET_HEATER_STATUS_COMMAND_HEATER.ToString(), "_HEATER$", $"_{heater:X4}"));
                        }
                        break;
                    // ヒータ設定要求
                    case (ushort)CommandResinEnum.HEATER_SET:
                        // No payload is read, so this role's operation is set whatever the length.
                        SetOperation(ref value, OperationResinEnum.GET_HEATER_SET_COMMAND.ToString());
                        break;
                    // ヘッド温度要求
                    case (ushort)CommandResinEnum.HEAD_TEMPERATURE:
                        SetOperation(ref value, OperationResinEnum.GET_HEAD_TEMPERATURE_COMMAND.ToString());
                        break;
                    // 乾燥・排熱時間取得
                    case (ushort)CommandResinEnum.DRYING_TIME:
                        if (1 <= size)
                        {
                            // The type byte becomes a 2-digit suffix: type 10 gives
                            // "GET_DRYING_TIME_COMMAND_0A".
                            var type2 = GetByteParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.GET_DRYING_TIME_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type2:X2}"));
                        }
                        break;
                    // ヒータ設定温度取得
                    case (ushort)CommandResinEnum.HEATER_SETTING:
                        if (2 <= size)
                        {
                            var heater = GetWordParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.GET_HEATER_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{heater:X4}"));
                        }
                        break;
                    // ヒータON/OFF取得
                    case (ushort)CommandResinEnum.HEATER_POWER:
                        SetOperation(ref value, OperationResinEnum.GET_HEATER_POWER_COMMAND.ToString());
                        break;
                    // 乾燥後軸送り有効/無効取得
                    case (ushort)CommandResinEnum.BACK_FEED_AFTER_DRY_ENABLE:
                        SetOperation(ref value, OperationResinEnum.GET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND.ToString());
                        break;
                    // プリヒート設定取得
                    case (ushort)CommandResinEnum.PREHEATING_SETTING:
                        if (2 <= size)
                        {
                            var heater = GetWordParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.GET_PREHEATING_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{heater:X4}"));
                        }
                        break;
                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }
            // 設定要求
            if (0 != (type & 0x08))
            {
                // Set requests have no case for HEATER_STATUS, HEATER_SET or HEAD_TEMPERATURE, so
                // those roles under bit 0x08 set no operation.
                switch (role)
                {
                    // 乾燥・排熱時間設定
                    case (ushort)CommandResinEnum.DRYING_TIME:
                        if (1 <= size)
                        {
                            var type2 = GetByteParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.SET_DRYING_TIME_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type2:X2}"));
                        }
                        break;
                    // ヒータ設定温度設定
                    case (ushort)CommandResinEnum.HEATER_SETTING:
                        if (2 <= size)
                        {
                            var heater = GetWordParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.SET_HEATER_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{heater:X4}"));
                        }
                        break;
                    // ヒータON/OFF設定
                    case (ushort)CommandResinEnum.HEATER_POWER:
                        // Both on/off set roles name the operation without checking the payload.
                        SetOperation(ref value, OperationResinEnum.SET_HEATER_POWER_COMMAND.ToString());
                        break;
                    // 乾燥後軸送り有効/無効設定
                    case (ushort)CommandResinEnum.BACK_FEED_AFTER_DRY_ENABLE:
                        SetOperation(ref value, OperationResinEnum.SET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND.ToString());
                        break;
                    // プリヒート設定
                    case (ushort)CommandResinEnum.PREHEATING_SETTING:
                        if (2 <= size)
                        {
                            var heater = GetWordParam(argument, 0);
                            SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationResinEnum.SET_PREHEATING_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{heater:X4}"));
                        }
                        break;
                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }

            // パラメータ
            if ((type == 0x00) || ((type & 0x40) == 0x40))
            {
                // Value decoding runs alongside any get or set branch above, and each case
                // requires its exact payload length.
                switch (role)
                {
                    // ヒータステータス
                    case ResinUICommand.CMD_CHANGE_HEATER_STATUS:
                    // Role 0x00 and HEATER_STATUS share one layout and one result shape.
                    case (ushort)CommandResinEnum.HEATER_STATUS:
                        // Six bytes are read as three words: heater, status and temperature. The
                        // status and temperature are keyed by the heater number in decimal, so
                        // heater 0x0010 gives key "16", unlike the hex suffix used in operation
                        // names.
                        if (size == 6)
                        {
                            var heater = GetWordParam(argument, 0);
                            AddParams(ref value, ParameterResinEnum.HEATER_STATUS.ToString(), new JObject() { { $"{heater}", GetWordParam(argument, 2) } });
                            // The temperature word is cast to Int16, so 0xFFF6 is stored as -10.
                            AddParams(ref value, ParameterResinEnum.HEATER_TEMPERATURE.ToString(), new JObject() { { $"{heater}", (Int16)GetWordParam(argument, 4) } });
                        }
                        break;
                    // ヒータ設定
                    case (ushort)CommandResinEnum.HEATER_SET:
                        if (size == 2)
                        {
                            AddParams(ref value, ParameterResinEnum.HEATER_SET.ToString(), GetWordParam(argument, 0));
                        }
                        break;
                    // ヘッド温度
                    case (ushort)CommandResinEnum.HEAD_TEMPERATURE:
                        if (2 <= size)
                        {
                            // Each 2-byte word is one head temperature, keyed by its index, with
                            // AddParams called once per entry. A 5-byte payload gives keys "0" and
                            // "1" from offsets 0 and 2, and the odd last byte is ignored.
                            for (int i = 0; i < (size / 2); i++)
                            {
                                AddParams(ref value, ParameterResinEnum.HEAD_TEMPERATURE.ToString(), new JObject() { [$"{i}"] = (Int16)GetWordParam(argument, i * 2) });
                            }
                        }
                        break;
                    // 乾燥・排熱時間
                    case (ushort)CommandResinEnum.DRYING_TIME:
                        // Five bytes are read as a type byte at offset 0 and a dword at offset 1,
                        // stored under the decimal type as the key.
                        if (size == 5)
                        {
                            var type2 = GetByteParam(argument, 0);
                            AddParams(ref value, ParameterResinEnum.DRYING_TIME.ToString(), new JObject() { { $"{type2}", GetDwordParam(argument, 1) } });
                        }
                        break;
                    // ヒータ設定温度
                    case (ushort)CommandResinEnum.HEATER_SETTING:
                        if (size == 4)
                        {
                            var heater = GetWordParam(argument, 0);
                            // Four bytes are read as a heater word at offset 0 and a setting word
                            // at offset 2, keyed by the decimal heater number.
                            AddParams(ref value, ParameterResinEnum.HEATER_SETTING.ToString(), new JObject() { { $"{heater}", GetWordParam(argument, 2) } });
                        }
                        break;
                    // ヒータON/OFF
                    case (ushort)CommandResinEnum.HEATER_POWER:
                        if (size == 1)
                        {
                            // Both on/off values are a single byte, read as a bool only when the
                            // payload is exactly one byte.
                            AddParams(ref value, ParameterResinEnum.HEATER_POWER.ToString(), GetBoolParam(argument, 0));
                        }
                        break;
                    // 乾燥後軸送り有効無効
                    case (ushort)CommandResinEnum.BACK_FEED_AFTER_DRY_ENABLE:
                        if (size == 1)
                        {
                            AddParams(ref value, ParameterResinEnum.BACK_FEED_AFTER_DRY_ENABLE.ToString(), GetBoolParam(argument, 0));
                        }
                        break;
                    // プリヒート
                    case (ushort)CommandResinEnum.PREHEATING_SETTING:
                        if (size == 4)
                        {
                            var heater = GetWordParam(argument, 0);
                            AddParams(ref value, ParameterResinEnum.PREHEATING_SETTING.ToString(), new JObject() { { $"{heater}", GetWordParam(argument, 2) } });
                        }
                        break;
                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }
        }
    }
}

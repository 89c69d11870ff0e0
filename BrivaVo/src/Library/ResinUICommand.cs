/*
 * Turns resin UI operation strings into command packets. Operation names can carry a hex suffix,
 * such as a heater number or a drying type. The constructor builds one regex per suffixed enum
 * name, and TranslateOperationString uses them to rewrite such a string back to the enum name,
 * moving the suffix value into the JObject argument. GenerateUICommand translates first, lets the
 * base build the packet, then for a known resin operation writes a header (0x10 for gets, 0x08 for
 * sets, function 0x04) and appends word, byte, dword or bool parameters taken from the argument.
 * IsSupportedOperationUICommand runs the same translation, so suffixed names are accepted.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Collections.Generic;

namespace BrivaVo.Library
{
    /// <summary>
    /// 樹脂機能
    /// </summary>
    class ResinUICommand
    {
        /// <summary>
        /// Function code written into every resin packet built here; ResinUICommandInterpreter only
        /// decodes resin roles when it sees func 0x04.
        /// </summary>
        public const byte FUNC_RESIN = 0x04;

        // 加熱制御
        public const ushort CMD_CHANGE_HEATER_STATUS = 0x00;
        // ヒータステータス
        public const ushort CMD_HEATER_STATUS = 0x0100;
        // ヒータ設定
        public const ushort CMD_HEATER_SET = 0x0200;
        // ヘッド温度
        public const ushort CMD_HEAD_TEMPERATURE = 0x0201;
        // 乾燥・排熱時間
        public const ushort CMD_DRYING_TIME = 0x0400;
        // ヒータ設定温度
        public const ushort CMD_HEATER_SETTING = 0x0401;
        // ヒータON/OFF
        public const ushort CMD_HEATER_POWER = 0x0402;
        // 乾燥後軸送り有効/無効
        public const ushort CMD_BACK_FEED_AFTER_DRY_ENABLE = 0x0403;
        // プリヒート設定
        public const ushort CMD_PREHEATING_SETTING = 0x0404;
    }

    /// <summary>
    /// Resin roles used by ResinUICommandInterpreter.
    /// </summary>
    public enum CommandResinEnum : ushort
    {
        /// <summary>
        /// The enum mirrors the role constants except CMD_CHANGE_HEATER_STATUS (0x00), which the
        /// interpreter matches directly and only when decoding parameters.
        /// </summary>
        HEATER_STATUS = ResinUICommand.CMD_HEATER_STATUS,
        HEATER_SET = ResinUICommand.CMD_HEATER_SET,
        HEAD_TEMPERATURE = ResinUICommand.CMD_HEAD_TEMPERATURE,
        DRYING_TIME = ResinUICommand.CMD_DRYING_TIME,
        HEATER_SETTING = ResinUICommand.CMD_HEATER_SETTING,
        HEATER_POWER = ResinUICommand.CMD_HEATER_POWER,
        BACK_FEED_AFTER_DRY_ENABLE = ResinUICommand.CMD_BACK_FEED_AFTER_DRY_ENABLE,
        PREHEATING_SETTING = ResinUICommand.CMD_PREHEATING_SETTING,
    }

    /// <summary>
    /// 樹脂機能要求コマンド作成クラス
    /// </summary>
    public class ResinUICommandGenerator : UICommandGenerator
    {
        #region メソッド
        /// <summary>
        /// コマンドパケットを作成する
        /// </summary>
        /// <param name="operationString">操作</param>
        /// <param name="argument">パラメータ</param>
        /// <returns>通信パケット</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // 命令文字列変換
            TranslateOperationString(ref operationString, ref argument);

            // The base receives the translated name, so a suffixed string reaches it in its plain
            // enum form. The resin cases below write into `value.data` of the packet the base
            // returned.
            var value = base.GenerateUICommand(operationString, argument);

            // Names that do not parse as OperationResinEnum skip the switch, and the base result
            // is returned unchanged.
            if (System.Enum.TryParse(typeof(OperationResinEnum), operationString, out var item))
            {
                switch ((OperationResinEnum)item)
                {
                    // ヒータステータス取得
                    case OperationResinEnum.GET_HEATER_STATUS_COMMAND_HEATER:
                        {
                            // `heater` comes either from the 4-hex-digit suffix that translation
                            // added or from the caller's own argument. When the conversion yields
                            // null, no resin packet is built.
                            var heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                            if (null != heater)
                            {
                                // Gets use type 0x10. The header must be written before the
                                // parameter because AddWordParam appends after it.
                                MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_STATUS);
                                AddWordParam(ref value.data, heater.Value);
                            }
                            break;
                        }
                    // ヒータ設定要求
                    case OperationResinEnum.GET_HEATER_SET_COMMAND:
                        {
                            // These get requests have no parameter, so only the header is written.
                            MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_SET);
                            break;
                        }
                    // ヘッド温度要求
                    case OperationResinEnum.GET_HEAD_TEMPERATURE_COMMAND:
                        {
                            MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEAD_TEMPERATURE);
                            break;
                        }
                    // 乾燥・排熱時間取得
                    case OperationResinEnum.GET_DRYING_TIME_COMMAND_TYPE:
                        {
                            // The drying type is a single byte, which matches the 2-hex-digit
                            // `type` suffix pattern built in the constructor.
                            var type = JsonParser.ToObject<byte?>(argument["type"]);
                            if (null != type)
                            {
                                MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_DRYING_TIME);
                                AddByteParam(ref value.data, type.Value);
                            }
                            break;
                        }
                    // ヒータ設定温度取得
                    case OperationResinEnum.GET_HEATER_SETTING_COMMAND_HEATER:
                        {
                            var heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                            if (null != heater)
                            {
                                MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_SETTING);
                                AddWordParam(ref value.data, heater.Value);
                            }
                            break;
                        }
                    // ヒータON/OFF取得
                    case OperationResinEnum.GET_HEATER_POWER_COMMAND:
                        {
                            MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_POWER);
                            break;
                        }
                    // 乾燥後軸送り有効/無効取得
                    case OperationResinEnum.GET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND:
                        {
                            MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_BACK_FEED_AFTER_DRY_ENABLE);
                            break;
                        }
                    // プリヒート設定取得
                    case OperationResinEnum.GET_PREHEATING_SETTING_COMMAND_HEATER:
                        {
                            var heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                            if (null != heater)
                            {
                                MakePacket(ref value.data, 0x10, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_PREHEATING_SETTING);
                                AddWordParam(ref value.data, heater.Value);
                            }
                            break;
                        }
                    // 乾燥・排熱時間設定
                    case OperationResinEnum.SET_DRYING_TIME_COMMAND_TYPE:
                        {
                            var type = JsonParser.ToObject<byte?>(argument["type"]);
                            // The time is taken from the caller's "value" key as a uint and is
                            // sent as a dword after the type byte, giving a 5-byte payload. The
                            // interpreter expects that same length for DRYING_TIME.
                            var time = JsonParser.ToObject<uint?>(argument["value"]);
                            if ((null != type) && (null != time))
                            {
                                // Set commands are framed with type 0x08. If either argument is
                                // missing, no resin packet is built.
                                MakePacket(ref value.data, 0x08, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_DRYING_TIME);
                                AddByteParam(ref value.data, type.Value);
                                AddDwordParam(ref value.data, time.Value);
                            }
                            break;
                        }
                    // ヒータ設定温度設定
                    case OperationResinEnum.SET_HEATER_SETTING_COMMAND_HEATER:
                        {
                            var heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                            var temperature = JsonParser.ToObject<ushort?>(argument["value"]);
                            if ((null != heater) && (null != temperature))
                            {
                                // The parameter order is heater word, then temperature word, which
                                // matches the 4-byte heater/value layout the interpreter decodes.
                                MakePacket(ref value.data, 0x08, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_SETTING);
                                AddWordParam(ref value.data, heater.Value);
                                AddWordParam(ref value.data, temperature.Value);
                            }

                            break;
                        }
                    // ヒータON/OFF設定
                    case OperationResinEnum.SET_HEATER_POWER_COMMAND:
                        {
                            // A single bool is the whole payload for both on/off set commands.
                            var enable = JsonParser.ToObject<bool?>(argument["value"]);
                            if (null != enable)
                            {
                                MakePacket(ref value.data, 0x08, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_HEATER_POWER);
                                AddBoolParam(ref value.data, enable.Value);
                            }
                            break;
                        }
                    // 乾燥後軸送り有効/無効設定
                    case OperationResinEnum.SET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND:
                        {
                            var enable = JsonParser.ToObject<bool?>(argument["value"]);
                            if (null != enable)
                            {
                                MakePacket(ref value.data, 0x08, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_BACK_FEED_AFTER_DRY_ENABLE);
                                AddBoolParam(ref value.data, enable.Value);
                            }
                            break;
                        }
                    // プリヒート設定
                    case OperationResinEnum.SET_PREHEATING_SETTING_COMMAND_HEATER:
                        {
                            var heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                            var preheat = JsonParser.ToObject<ushort?>(argument["value"]);
                            if ((null != heater) && (null != preheat))
                            {
                                MakePacket(ref value.data, 0x08, ResinUICommand.FUNC_RESIN, ResinUICommand.CMD_PREHEATING_SETTING);
                                AddWordParam(ref value.data, heater.Value);
                                AddWordParam(ref value.data, preheat.Value);
                            }
                            break;
                        }
                    default:
                        // 対象外
                        break;
                }
            }

            // Returned even when a resin case found a missing argument and wrote no resin packet.
            return value;
        }

        /// <summary>
        /// 指定キーが、サポートデータかどうかを判定する
        /// </summary>
        /// <param name="key">指定キー</param>
        /// <returns>true:サポート、false:サポート外</returns>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // 命令文字列変換
            JObject value = new JObject();
            // A throwaway JObject receives the captured suffix values, so a support check leaves
            // no argument data behind. `key` is this method's own copy, so the caller's string is
            // not changed.
            TranslateOperationString(ref key, ref value);

            if (System.Enum.TryParse(typeof(OperationResinEnum), key, out var _))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 命令文字列の変換
        /// </summary>
        /// <param name="key">操作</param>
        /// <param name="argument">パラメータ</param>
        /// <returns></returns>
        private void TranslateOperationString(ref string key, ref JObject argument) {

            // Patterns are tried in list order, and the first match wins because of the `break`.
            foreach (var x in TranslateString)
            {
                var m = System.Text.RegularExpressions.Regex.Match(key, x.Key);
                if (m.Success)
                {
                    key = x.Value;
                    // Group 0 is the whole match, so the loop starts at 1. Each pattern has one
                    // named group, so one entry is added: "SET_HEATER_SETTING_COMMAND_00A1" gives
                    // key "SET_HEATER_SETTING_COMMAND_HEATER" and argument["heater"] = 161.
                    // JObject.Add throws if that name is already present in the argument.
                    for (int i = 1; i < m.Groups.Count; i++)
                    {
                        argument.Add(m.Groups[i].Name, UInt32.Parse(m.Groups[i].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    break;
                }
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResinUICommandGenerator() : base()
        {
            // Each pattern is the enum name anchored with ^, with its _HEATER or _TYPE tail
            // replaced by a named hex capture. The first becomes
            // ^GET_HEATER_STATUS_COMMAND_(?<heater>[a-fA-F0-9]{4})$, paired with the plain enum
            // name it translates back to.
            var ts = new List<KeyValuePair<string, string>>();
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.GET_HEATER_STATUS_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"),
                $"{OperationResinEnum.GET_HEATER_STATUS_COMMAND_HEATER}"));
            // Drying types use 2 hex digits, so "GET_DRYING_TIME_COMMAND_0A" gives type 10.
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.GET_DRYING_TIME_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"),
                $"{OperationResinEnum.GET_DRYING_TIME_COMMAND_TYPE}"));
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.GET_HEATER_SETTING_COMMAND_HEATER}", "_HEATER$","_(?<heater>[a-fA-F0-9]{4})$"),
                $"{OperationResinEnum.GET_HEATER_SETTING_COMMAND_HEATER}"));
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.GET_PREHEATING_SETTING_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"),
                $"{OperationResinEnum.GET_PREHEATING_SETTING_COMMAND_HEATER}"));
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.SET_DRYING_TIME_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"),
                $"{OperationResinEnum.SET_DRYING_TIME_COMMAND_TYPE}"));
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace(
                    $"^{OperationResinEnum.SET_HEATER_SETTING_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"),
                $"{OperationResinEnum.SET_HEATER_SETTING_COMMAND_HEATER}"));
            ts.Add(new KeyValuePair<string, string>(
                System.Text.RegularExpressions.Regex.Replace($"^{OperationResinEnum.SET_PREHEATING_SETTING_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"),
                $"{OperationResinEnum.SET_PREHEATING_SETTING_COMMAND_HEATER}"));
            // The list is built once per generator and only read afterwards by
            // TranslateOperationString.
            TranslateString = ts;
        }
        #endregion

        #region Privateメソッド
        /// <summary>
        /// 命令文字列を検索用文字列に変換する為のリスト
        /// </summary>
        readonly private List<KeyValuePair<string, string>> TranslateString;
        #endregion
    }
}

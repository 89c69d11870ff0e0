/*
 * Turns a roll-related UI operation string and its JSON arguments into a binary socket command,
 * and reports whether an operation string belongs to this set. Preset operations arrive with a
 * four-hex-digit id suffix (for example ..._SHEET_RELEASE_00A1). TranslateOperationString turns
 * that suffix back into the enum name ending in _ID and moves the id into the arguments, so both
 * GenerateUICommand and IsSupportedOperationUICommand run it before Enum.TryParse.
 * GenerateUICommand starts from the base class's command. For a recognised operation it writes a
 * header with MakePacket, then appends zero or more parameters with the Add*Param helpers.
 */
using BrivaVo.Common;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Library
{
    /// <summary>
    ///     Roll用UICommandGenerator.
    /// </summary>
    public class RollUICommandGenerator : UICommandGenerator
    {
        // 翻訳テーブル
        private readonly List<KeyValuePair<string, string>> TranslateString = new List<KeyValuePair<string, string>>()
        {
            new (Regex.Replace($"^{OperationRollEnum.GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_ID}", @"_ID$", @"_(?<id>[a-fA-F0-9]{4})$"), $"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_ID}"),
            new (Regex.Replace($"^{OperationRollEnum.GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_ID}", @"_ID$", @"_(?<id>[a-fA-F0-9]{4})$"), $"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_ID}"),
            new (Regex.Replace($"^{OperationRollEnum.GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_ID}", @"_ID$", @"_(?<id>[a-fA-F0-9]{4})$"), $"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_ID}"),
        };

        /// <summary>
        /// コマンド送受信用電文作成.
        /// </summary>
        /// <param name="operationString">操作内容.</param>
        /// <param name="argument">引数.</param>
        /// <returns>コマンド送受信用電文.</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // 操作文字列を翻訳
            TranslateOperationString(ref operationString, ref argument);

            SocketCommand value;
            // The base command is always returned. The switch below only fills value.data when the
            // operation and its argument are usable, so an unparsed operation or a null argument
            // value leaves whatever the base produced.
            value = base.GenerateUICommand(operationString, argument);

            OperationRollEnum ope;
            // Parsing runs on the translated string, so a preset name with its hex suffix reaches
            // this point as its _ID member. Enum.TryParse is case-sensitive here and also accepts
            // numeric strings.
            if (Enum.TryParse(operationString, out ope))
            {
                switch (ope)
                {
                    // Plain GET requests carry only the header (command type, the ROLL function
                    // and the role), with no parameters after it.
                    case OperationRollEnum.GET_HEAD_HEIGHT_COMMAND:                       // 送り量値(通常)取得依頼 [GET] {"operation":"GET_HEAD_HEIGHT_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_HEAD_HEIGHT);
                        break;

                    case OperationRollEnum.GET_HEAD_HEIGHT_SETTING_COMMAND:               // 送り量値(メディアアーム)取得依頼 [GET] {"operation":"GET_HEAD_HEIGHT_SETTING_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_HEAD_HEIGHT_SETTING);
                        break;

                    case OperationRollEnum.GET_SHEET_RELEASE_COMMAND:                     // 送り量値解除状態取得依頼 [GET] {"operation":"GET_SHEET_RELEASE_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_SHEET_RELEASE);
                        break;

                    case OperationRollEnum.GET_SHEET_LENGTH_COMMAND:                      // ミシン目送り量値取得依頼 [GET] {"operation":"GET_SHEET_LENGTH_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_SHEET_LENGTH);
                        break;

                    case OperationRollEnum.GET_PERFORATION_SHEET_CUT_COMMAND:             // ミシン目送り切り設定取得依頼 [GET] {"operation":"GET_PERFORATION_SHEET_CUT_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_PERFORATION_SHEET_CUT);
                        break;

                    case OperationRollEnum.GET_SHEET_CUT_COUNT_COMMAND:                   // 送りカット回数取得依頼 [GET] {"operation":"GET_SHEET_CUT_COUNT_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.ROLL, (ushort)CommunicationRole.GET_SHEET_CUT_COUNT);
                        break;

                    // Normal and perforation cut share the REQ_SHEET_CUT role and differ only in
                    // the trailing byte, 0x00 or 0x01. RollUICommandInterpreter maps that byte
                    // back to the same two operation names.
                    case OperationRollEnum.REQ_SHEET_CUT_COMMAND_NORMAL:                  // 通常送り切り要求 [REQ] {"operation":"REQ_SHEET_CUT_COMMAND_NORMAL"}
                        MakePacket(ref value.data, (byte)CommandType.REQUEST, (byte)FunctionType.ROLL, (ushort)CommunicationRole.REQ_SHEET_CUT);
                        AddByteParam(ref value.data, 0x00);
                        break;

                    case OperationRollEnum.REQ_SHEET_CUT_COMMAND_PERFORATION:             // ミシン目送り切り要求 [REQ] {"operation":"REQ_SHEET_CUT_COMMAND_PERFORATION"}
                        MakePacket(ref value.data, (byte)CommandType.REQUEST, (byte)FunctionType.ROLL, (ushort)CommunicationRole.REQ_SHEET_CUT);
                        AddByteParam(ref value.data, 0x01);
                        break;

                    // START and END likewise share REQ_SELECT_HEAD_HEIGHT and are told apart by a
                    // byte of 0x00 or 0x01.
                    case OperationRollEnum.REQ_SELECT_HEAD_HEIGHT_COMMAND_START:          // 送り量値(START/END)選択要求(START) [REQ] {"operation":"REQ_SELECT_HEAD_HEIGHT_COMMAND_START"}
                        MakePacket(ref value.data, (byte)CommandType.REQUEST, (byte)FunctionType.ROLL, (ushort)CommunicationRole.REQ_SELECT_HEAD_HEIGHT);
                        AddByteParam(ref value.data, 0x00);
                        break;

                    case OperationRollEnum.REQ_SELECT_HEAD_HEIGHT_COMMAND_END:            // 送り量値(START/END)選択要求(END)   [REQ] {"operation":"REQ_SELECT_HEAD_HEIGHT_COMMAND_END"}
                        MakePacket(ref value.data, (byte)CommandType.REQUEST, (byte)FunctionType.ROLL, (ushort)CommunicationRole.REQ_SELECT_HEAD_HEIGHT);
                        AddByteParam(ref value.data, 0x01);
                        break;

                    // This request goes out with the header alone; no count parameter is appended
                    // here.
                    case OperationRollEnum.REQ_SHEET_CUT_COUNT_COMMAND:                   // 送りカット回数変更要求 [REQ] {"operation":"REQ_SHEET_CUT_COUNT_COMMAND"}
                        MakePacket(ref value.data, (byte)CommandType.REQUEST, (byte)FunctionType.ROLL, (ushort)CommunicationRole.REQ_SHEET_CUT_COUNT);
                        break;

                    case OperationRollEnum.SET_SHEET_RELEASE_COMMAND:                     // 送り量値の解除設定依頼 [SET] {"operation":"SET_SHEET_RELEASE_COMMAND","value":true}
                        {
                            // The "value" property is converted to bool?. When that yields null,
                            // the case breaks before MakePacket, so no PUT packet is built and the
                            // base command is returned unchanged.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<Boolean?>(argument["value"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.PUT, (byte)FunctionType.ROLL, (ushort)CommunicationRole.SET_SHEET_RELEASE);
                            AddBoolParam(ref value.data, (Boolean)buf);
                            break;
                        }

                    case OperationRollEnum.SET_SHEET_LENGTH_COMMAND:                      // ミシン目送り量値の設定依頼    [SET] {"operation":"SET_SHEET_LENGTH_COMMAND","value":1234567890}
                        {
                            // Same null guard as above. The value is written as a 32-bit dword, so
                            // the example 1234567890 fits within UInt32's 4294967295 limit.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<UInt32?>(argument["value"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.PUT, (byte)FunctionType.ROLL, (ushort)CommunicationRole.SET_SHEET_LENGTH);
                            AddDwordParam(ref value.data, (UInt32)buf);
                            break;
                        }

                    case OperationRollEnum.SET_PERFORATION_SHEET_CUT_COMMAND:             // ミシン目送り切り設定依頼  [SET] {"operation":"SET_PERFORATION_SHEET_CUT_COMMAND","value":0}
                        {
                            // Converted to byte? and, after the same null guard, written as a
                            // single parameter byte.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<byte?>(argument["value"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.PUT, (byte)FunctionType.ROLL, (ushort)CommunicationRole.SET_PERFORATION_SHEET_CUT);
                            AddByteParam(ref value.data, (byte)buf);
                            break;
                        }

                    case OperationRollEnum.GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_ID:   // プリセット(シート)設定情報取得依頼 [GET] {"operation":"GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_AABB"}
                        {
                            // The id comes from the property that TranslateOperationString added:
                            // for ..._SHEET_RELEASE_00A1 it is 0x00A1 = 161. Preset reads go to
                            // the COMMON function with role GET_PRESET_SETTING, not ROLL. They
                            // carry two words: the id first, then the DataOrderType that selects
                            // the preset item. The interpreter reads these back at offsets 0 and
                            // 2.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<ushort?>(argument["id"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.COMMON, (ushort)CommonCommunicationRole.GET_PRESET_SETTING);
                            AddWordParam(ref value.data, (ushort)buf);
                            AddWordParam(ref value.data, (ushort)DataOrderType.SHEET_RELEASE);
                            break;
                        }

                    case OperationRollEnum.GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_ID:     // プリセット(送り量値)設定情報取得依頼 [GET] {"operation":"GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_AABB"}
                        {
                            // Same layout as the sheet-release preset; only the DataOrderType word
                            // differs.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<ushort?>(argument["id"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.COMMON, (ushort)CommonCommunicationRole.GET_PRESET_SETTING);
                            AddWordParam(ref value.data, (ushort)buf);
                            AddWordParam(ref value.data, (ushort)DataOrderType.HEAD_HEIGHT);
                            break;
                        }

                    case OperationRollEnum.GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_ID:  // プリセット(自動中挟み)設定情報取得依頼   [GET] {"operation":"GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_AABB"}
                        {
                            // Same layout again, with AUTO_MIDDLE_PINCH as the data order word.
                            var buf = BrivaVo.Common.Utility.JsonParser.ToObject<ushort?>(argument["id"]);
                            if (buf == null)
                            {
                                break;
                            }

                            MakePacket(ref value.data, (byte)CommandType.GET, (byte)FunctionType.COMMON, (ushort)CommonCommunicationRole.GET_PRESET_SETTING);
                            AddWordParam(ref value.data, (ushort)buf);
                            AddWordParam(ref value.data, (ushort)DataOrderType.AUTO_MIDDLE_PINCH);
                            break;
                        }

                    default:
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// コマンド送受信用電文作成の対象判定.
        /// </summary>
        /// <param name="key">キー.</param>
        /// <returns>指定キーのコマンド送受信用電文作成処理の有無.</returns>
        protected override Boolean IsSupportedOperationUICommand(string key)
        {
            // A throwaway JObject receives any id that translation adds, so this check never
            // touches a caller's arguments.
            JObject value = new JObject();
            TranslateOperationString(ref key, ref value);

            OperationRollEnum ope;
            // Only membership is checked. Suffixed preset names count as supported because
            // translation maps them to their _ID member first. A name whose suffix is not exactly
            // four hex digits stays untranslated, fails to parse and returns false.
            if (Enum.TryParse(key, out ope))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 操作文字列の翻訳
        /// </summary>
        /// <param name="key">操作内容.</param>
        /// <param name="argument">引数.</param>
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // Entries are tried in list order and the first match wins; the break stops the
            // remaining patterns from being tried.
            foreach (var data in TranslateString)
            {
                // Each pattern is the enum name anchored with ^ and $, with its trailing _ID
                // replaced by a named group of exactly four hex digits. So
                // GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_1f2E matches, since either letter case is
                // allowed, but a three- or five-digit suffix does not.
                var match = Regex.Match(key, data.Key);
                if (match.Success)
                {
                    // key is passed by ref, so the caller's operation string itself becomes the
                    // _ID enum name.
                    key = data.Value;

                    // Group 0 is the whole match, so the loop starts at 1. Each pattern defines a
                    // single group, named id.
                    for(int i = 1; i < match.Groups.Count; i++)
                    {
                        // The suffix is parsed as hex into a UInt32: "00A1" gives 161. Four digits
                        // never exceed 0xFFFF = 65535, so the later ushort conversion holds.
                        // JObject.Add throws if argument already has a property with that name.
                        argument.Add(match.Groups[i].Name, UInt32.Parse(match.Groups[i].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    break;
                }
            }
        }
    }
}

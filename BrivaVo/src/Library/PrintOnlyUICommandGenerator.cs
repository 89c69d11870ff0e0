/*
 * Builds outgoing print-only UI commands from an operation string and a JSON argument, starting
 * from the packet the base generator returns. GenerateUICommand parses the string into an
 * operation enum. For each known operation it fills the packet data with a GET, SET or REQ type,
 * the print-only function code and a role, and adds a bool, dword or byte parameter where the
 * operation carries one. IsSupportedOperationUICommand first rewrites the key through the pattern
 * list in TranslateString, then reports whether the result names such an operation.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using JToken = Newtonsoft.Json.Linq.JToken;
using JObject = Newtonsoft.Json.Linq.JObject;
using JArray = Newtonsoft.Json.Linq.JArray;

namespace BrivaVo.Library
{
    /// <summary>
    /// Print-only variant of UICommandGenerator. Its only state is the translation list, which
    /// IsSupportedOperationUICommand reads and GenerateUICommand does not.
    /// </summary>
    public class PrintOnlyUICommandGenerator : UICommandGenerator
    {
        #region メソッド：UIコマンド生成

        /*******************************************************
         * メソッド：UIコマンド生成
         *******************************************************/
        protected override SocketCommand GenerateUICommand( string operationString
                                                          , JObject argument )
        {
            // The base result is always returned. When the string names no print-only operation,
            // or a SET operation has no value, the packet data stays as the base made it.
            SocketCommand value = base.GenerateUICommand(operationString, argument);

            OperationPrintOnlyEnum operation;
            // Enum.TryParse without an ignoreCase flag matches names case-sensitively, so a
            // lower-case operation string falls through untouched.
            if (Enum.TryParse(operationString, out operation))
            {
                switch (operation)
                {
                    // The four GET operations send only type, function code and role, with no
                    // parameter after them.
                    case OperationPrintOnlyEnum.GET_OPAQUE_SHEET_COMMAND:    // 不透明シートか取得要求
                        MakePacket(ref value.data
                                 , UICommandConsts.cUI_COMMAND_GET
                                 , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                 , UICommandConsts.cROLE_OPAQUE_SHEET );
                        break;

                    case OperationPrintOnlyEnum.GET_SHEET_POSITION_COMMAND:  // プリント開始位置取得要求
                        MakePacket( ref value.data
                                  , UICommandConsts.cUI_COMMAND_GET
                                  , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                  , UICommandConsts.cROLE_SHEET_POSITION );
                        break;
                    case OperationPrintOnlyEnum.GET_SHEET_WIDTH_COMMAND:     // ユーザー定義プリント領域の横幅取得要求
                        MakePacket( ref value.data
                                  , UICommandConsts.cUI_COMMAND_GET
                                  , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                  , UICommandConsts.cROLE_SHEET_WIDTH );
                        break;
                    case OperationPrintOnlyEnum.GET_SHEET_SIDE_SPACE_COMMAND:// ユーザー定義プリント領域のスペース取得要求
                        MakePacket( ref value.data
                                  , UICommandConsts.cUI_COMMAND_GET
                                  , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                  , UICommandConsts.cROLE_SHEET_SIDE_SPACE );
                        break;

                    case OperationPrintOnlyEnum.SET_OPAQUE_SHEET_COMMAND:
                    {
                        // The "value" entry must convert to a bool. If JsonParser.ToObject yields
                        // no value, no SET packet is built and the base data is returned.
                        var value2 = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value2.HasValue)
                        {
                            MakePacket(ref value.data
                                , UICommandConsts.cUI_COMMAND_SET
                                , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                , UICommandConsts.cROLE_OPAQUE_SHEET);
                            AddBoolParam(ref value.data, value2.Value);
                        }
                    }
                        break;

                    // The ACTUAL form sends the sheet-position SET with no parameter, while
                    // SET_SHEET_POSITION_COMMAND_SPECIFID below adds the position as a dword.
                    case OperationPrintOnlyEnum.SET_SHEET_POSITION_COMMAND_ACTUAL:  // プリント開始位置設定要求
                        MakePacket( ref value.data
                                  , UICommandConsts.cUI_COMMAND_SET
                                  , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                  , UICommandConsts.cROLE_SHEET_POSITION );
                        break;
                    case OperationPrintOnlyEnum.SET_SHEET_POSITION_COMMAND_SPECIFID:
                    {
                        // Sheet position, width and side space each take a uint from "value" and
                        // send it as a dword; a missing value skips the packet.
                        var value2 = JsonParser.ToObject<uint?>(argument["value"]);
                        if (value2.HasValue)
                        {
                            MakePacket( ref value.data
                                                , UICommandConsts.cUI_COMMAND_SET
                                                , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                                , UICommandConsts.cROLE_SHEET_POSITION );
                            AddDwordParam(ref value.data, value2.Value);
                        }
                    }
                        break;
                    case OperationPrintOnlyEnum.SET_SHEET_WIDTH_COMMAND:     // ユーザー定義プリント領域の横幅設定要求
                    {
                        var value2 = JsonParser.ToObject<uint?>(argument["value"]);
                        if (value2.HasValue)
                        {
                            MakePacket(ref value.data
                                , UICommandConsts.cUI_COMMAND_SET
                                , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                , UICommandConsts.cROLE_SHEET_WIDTH);
                            AddDwordParam(ref value.data, value2.Value);
                        }
                    }
                        break;
                    case OperationPrintOnlyEnum.SET_SHEET_SIDE_SPACE_COMMAND:// ユーザー定義プリント領域のスペース設定要求
                    {
                        var value2 = JsonParser.ToObject<uint?>(argument["value"]);
                        if (value2.HasValue)
                        {
                            MakePacket(ref value.data
                                , UICommandConsts.cUI_COMMAND_SET
                                , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                                , UICommandConsts.cROLE_SHEET_SIDE_SPACE);
                            AddDwordParam(ref value.data, value2.Value);
                        }
                    }
                        break;
                    // Both cursor sheet-position requests use the same role and differ only in the
                    // one-byte argument, start or end.
                    case OperationPrintOnlyEnum.REQ_CURSOR_SHEETPOS_COMMAND_START:
                        MakePacket(ref value.data
                            , UICommandConsts.cUI_COMMAND_REQ
                            , UICommandConsts.cFUNCTION_CODE_PRINT_ONLY
                            , UICommandConsts.cROLE_REQ_CURSOR_SHEETPOS);
                        AddByteParam(ref value.data, UICommandConsts.cREQ_ARG_CURSOR_SHEETPOS_START);
                        break;
                    case OperationPrintOnlyEnum.REQ_CURSOR_SHEETPOS_COMMAND_END:
                        MakePacket(ref value.data, UICommandConsts.cUI_COMMAND_REQ, UICommandConsts.cFUNCTION_CODE_PRINT_ONLY, UICommandConsts.cROLE_REQ_CURSOR_SHEETPOS);
                        AddByteParam(ref value.data, UICommandConsts.cREQ_ARG_CURSOR_SHEETPOS_END);
                        break;
                }
            }
            return value;
        }
        #endregion

        #region メソッド：操作文字列サポートチェック

        /************************************************
         * メソッド：操作文字列サポートチェック
         ************************************************/
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // The argument collected by translation is thrown away here; only the rewritten key
            // decides the answer.
            JObject argument = new JObject();
            // key is a by-value parameter, so passing it by ref changes only this method's copy,
            // never the caller's string.
            this.TranslateOperationString(ref key, ref argument);
            // A key that no pattern rewrites is tested as given, so plain enum names are supported
            // directly.
            if (Enum.TryParse(key, out OperationPrintOnlyEnum _))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region メソッド：操作指示文字列の変換

        /************************************************
         * メソッド：操作指示文字列の変換
         ************************************************/
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // 登録されたオペレーションを探索
            foreach (KeyValuePair<string, string> targetPair in this.TranslateString)
            {
                // Pairs are tried in list order and the first pattern that matches wins.
                // Regex.Match is unanchored, so a pattern without ^ and $ may match only part of
                // the key. On a match the whole key is replaced by the pair's value, not just the
                // matched text.
                Match match = Regex.Match(key, targetPair.Key);
                // マッチした場合
                if (match.Success)
                {
                    // 変換を行いグループを引数に設定し返す
                    key = targetPair.Value;
                    // Group 0 is the whole match, so capture groups start at index 1. Each group's
                    // name (its number as text if unnamed) becomes the argument key, and its text
                    // is parsed as hex, so a capture of "000A" is stored as 10. Text that is not
                    // hex makes uint.Parse throw.
                    for (int paramIndex = 1; paramIndex < match.Groups.Count; paramIndex++)
                    {
                        argument.Add(match.Groups[paramIndex].Name, uint.Parse(match.Groups[paramIndex].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    return;
                }
            }
        }

        #endregion

        #region 定義

        /// <summary>
        /// Pattern-to-operation pairs for TranslateOperationString, kept as a list so their order
        /// decides which pattern is tried first. readonly fixes the list instance, not its
        /// contents.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString = new List<KeyValuePair<string, string>>();

        #endregion
    }
}

/*
 * Adds two UV lamp operations to the UI command generator. An operation name may carry the lamp
 * and segment as hex, for example the GET name with _LAMP_SEGMENT replaced by _0001_0002.
 * TranslateOperationString rewrites such a name to its plain enum name and moves the numbers into
 * the argument object. GenerateUICommand then lets the base class build the command and, for these
 * two operations, calls MakePacket and appends the two word parameters to its data.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace BrivaVo.Library
{
    /// <summary>
    /// UIコマンドを生成するためのクラスの継承クラス
    /// </summary>
    public class UVUICommandGenerator : UICommandGenerator
    {
        /// <summary>
        /// Ordered regex-to-name pairs built in the constructor; the first pattern that matches
        /// wins.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString;

        /// <summary>
        /// コマンド生成ルーチン
        /// </summary>
        /// <param name="operationString">操作</param>
        /// <param name="argument">各操作の値</param>
        /// <returns>成功：UIコマンド、失敗：null</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // Translation runs before the base call, so the base sees the plain enum name while
            // the argument gains lamp and segment as numbers.
            TranslateOperationString(ref operationString, ref argument);
            SocketCommand command = base.GenerateUICommand(operationString, argument);

            OperationUVEnum operation;
            if (Enum.TryParse(operationString, out operation))
            {
                switch (operation)
                {
                    case OperationUVEnum.GET_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT:
                        {
                            // The packet is written only when both lamp and segment are present;
                            // otherwise the base command is returned as built.
                            ushort? lamp = JsonParser.ToObject<ushort?>(argument["lamp"]);
                            ushort? segment = JsonParser.ToObject<ushort?>(argument["segment"]);
                            if (lamp != null && segment != null)
                            {
                                // GET passes 0x10 and REQ passes 0x80 as the first value, both
                                // with 0x04 and role 0x0500. These match the type bits, function 4
                                // and role that UVUICommandInterpreter checks.
                                MakePacket(ref command.data, 0x10, 0x04, 0x0500);
                                AddWordParam(ref command.data, (ushort)lamp);
                                AddWordParam(ref command.data, (ushort)segment);
                            }

                            break;
                        }

                    case OperationUVEnum.REQ_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT:
                        {
                            ushort? lamp = JsonParser.ToObject<ushort?>(argument["lamp"]);
                            ushort? segment = JsonParser.ToObject<ushort?>(argument["segment"]);
                            if (lamp != null && segment != null)
                            {
                                MakePacket(ref command.data, 0x80, 0x04, 0x0500);
                                AddWordParam(ref command.data, (ushort)lamp);
                                AddWordParam(ref command.data, (ushort)segment);
                            }

                            break;
                        }
                }
            }

            return command;
        }

        /// <summary>
        /// UIバイト列に変換する機能
        /// </summary>
        /// <param name="key">UIコマンドの操作キー</param>
        /// <returns>true：UIコマンドの変換対象、false：対象外</returns>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // A scratch argument is used because translation adds the captured values to it; only
            // the translated name matters here.
            JObject argument = new JObject();
            TranslateOperationString(ref key, ref argument);
            if (Enum.TryParse<OperationUVEnum>(key, out _))
            {
                return true;
            }

            return false;
        }

        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            foreach (var item in TranslateString)
            {
                // Patterns are anchored at both ends and need exactly four hex digits per group;
                // for example, a suffix _00A1_0003 yields lamp 161 and segment 3.
                Match match = Regex.Match(key, item.Key);
                if (match.Success)
                {
                    key = item.Value;
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        // Each captured group becomes a uint entry named after its group.
                        // JObject.Add throws if the argument already holds a "lamp" or "segment"
                        // key.
                        argument.Add(match.Groups[i].Name, uint.Parse(match.Groups[i].Value, NumberStyles.HexNumber));
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public UVUICommandGenerator()
        {
            // Each pattern is the enum name with ^ in front and its trailing _LAMP_SEGMENT
            // replaced by two named four-hex-digit groups and $. The paired value is the unchanged
            // enum name.
            TranslateString = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationUVEnum.GET_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}", "_LAMP_SEGMENT$", "_(?<lamp>[a-fA-F0-9]{4})_(?<segment>[a-fA-F0-9]{4})$"), $"{OperationUVEnum.GET_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationUVEnum.REQ_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}", "_LAMP_SEGMENT$", "_(?<lamp>[a-fA-F0-9]{4})_(?<segment>[a-fA-F0-9]{4})$"), $"{OperationUVEnum.REQ_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}"),
            };
        }
    }
}

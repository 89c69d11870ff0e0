/*
 * Builds the GET packets of the common UI command set from an operation name and a JSON argument.
 * A name may carry its argument as trailing hex digits. TranslateOperationString rewrites such a
 * name to the enum name and puts the parsed number into the argument. Both GenerateUICommand and
 * IsSupportedOperationUICommand run that step before they parse the enum. GenerateUICommand starts
 * from the base class command, then writes the packet header and any word or dword parameter into
 * command.data. When a required argument is missing or does not convert, no packet is written.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// 共通UIコマンド(機能番号0x01)を生成するクラス
    /// </summary>
    public class CommonUICommandGenerator : UICommandGenerator
    {
        /// <summary>
        /// The operations this generator builds. Every one is a GET (type 0x10) whose ack the
        /// CommonUICommandInterpreter names with the same operation.
        /// </summary>
        private static readonly OperationCommonEnum[] SupportedOperations = new OperationCommonEnum[]
        {
            OperationCommonEnum.GET_UI_STATE_COMMAND,
            OperationCommonEnum.GET_WARNING_COMMAND,
            OperationCommonEnum.GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT,
            OperationCommonEnum.GET_PROGRESS_COMMAND,
            OperationCommonEnum.GET_WORK_AREA_COMMAND,
            OperationCommonEnum.GET_JOB_NAME_COMMAND,
            OperationCommonEnum.GET_JOB_SHEET_COMMAND,
            OperationCommonEnum.GET_JOB_SIZE_COMMAND,
            OperationCommonEnum.GET_INTERNAL_FLAG_COMMAND,
            OperationCommonEnum.GET_CURRENT_MEDIA_COMMAND,
            OperationCommonEnum.GET_JOB_ID_COMMAND,
            OperationCommonEnum.GET_INK_SUPPLY_UNIT_SLOTS_COMMAND,
            OperationCommonEnum.GET_EXPECTED_INK_COMMAND_SLOT,
            OperationCommonEnum.GET_LAST_BROADCAST_INDEX_COMMAND,
            OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX,
            OperationCommonEnum.GET_PRESET_SETTING_COMMAND_NAME_ID,
            OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT,
            OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT,
        };

        /// <summary>
        /// Pattern to enum-name pairs: the trailing placeholder of the enum name is swapped for hex
        /// groups, e.g. "GET_BROADCAST_COMMAND_0000001A" gives GET_BROADCAST_COMMAND_INDEX with
        /// index = 26.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString;

        /// <summary>
        /// 共通UIコマンドを生成する
        /// </summary>
        /// <param name="operationString">操作</param>
        /// <param name="argument">各操作の値</param>
        /// <returns>UIコマンド(引数不足の場合はdataなし)</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // Translation runs before the base call, so the base receives the plain enum name.
            // Because the indexer writes into the caller's JObject, the caller's argument also
            // gains the parsed key. It overwrites any "slot", "index" or "id" value the caller
            // set.
            TranslateOperationString(ref operationString, ref argument);
            SocketCommand command = base.GenerateUICommand(operationString, argument);

            // Enum.TryParse also accepts a numeric text such as "0" and selects that value. A text
            // that parses neither way skips all packet building.
            if (Enum.TryParse(operationString, out OperationCommonEnum operation))
            {
                // Shared by the four slot cases.
                ushort? slot;
                // There is one case for each of the 18 entries of SupportedOperations. A new
                // operation needs an entry there and a case here, and also a translation pair if
                // its name ends in a placeholder.
                switch (operation)
                {
                    case OperationCommonEnum.GET_UI_STATE_COMMAND:
                        // Operations without an argument end with the header: type 0x10, the
                        // common function number and the command number.
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_UI_STATE);
                        break;
                    case OperationCommonEnum.GET_WARNING_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_WARNING);
                        break;
                    case OperationCommonEnum.GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT:
                        // JsonParser.ToObject yields null for a missing or null slot and for one
                        // that does not fit a ushort, such as 70000 or -1. In that case no packet
                        // is made. A slot from a four-digit hex suffix is at most 0xFFFF = 65535
                        // and always fits.
                        slot = JsonParser.ToObject<ushort?>(argument["slot"]);
                        if (slot != null)
                        {
                            MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_INK_SUPPLY_UNIT_STATUS);
                            // The slot follows the header as one 16-bit word.
                            AddWordParam(ref command.data, (ushort)slot);
                        }
                        break;
                    case OperationCommonEnum.GET_PROGRESS_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_PROGRESS);
                        break;
                    case OperationCommonEnum.GET_WORK_AREA_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_WORK_AREA);
                        break;
                    case OperationCommonEnum.GET_JOB_NAME_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_JOB_NAME);
                        break;
                    case OperationCommonEnum.GET_JOB_SHEET_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_JOB_SHEET);
                        break;
                    case OperationCommonEnum.GET_JOB_SIZE_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_JOB_SIZE);
                        break;
                    case OperationCommonEnum.GET_INTERNAL_FLAG_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_INTERNAL_FLAG);
                        break;
                    case OperationCommonEnum.GET_CURRENT_MEDIA_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_CURRENT_MEDIA);
                        break;
                    case OperationCommonEnum.GET_JOB_ID_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_JOB_ID);
                        break;
                    case OperationCommonEnum.GET_INK_SUPPLY_UNIT_SLOTS_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_INK_SUPPLY_UNIT_SLOTS);
                        break;
                    case OperationCommonEnum.GET_EXPECTED_INK_COMMAND_SLOT:
                        slot = JsonParser.ToObject<ushort?>(argument["slot"]);
                        if (slot != null)
                        {
                            MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_EXPECTED_INK);
                            AddWordParam(ref command.data, (ushort)slot);
                        }
                        break;
                    case OperationCommonEnum.GET_LAST_BROADCAST_INDEX_COMMAND:
                        MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_LAST_BROADCAST_INDEX);
                        break;
                    case OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX:
                        {
                            // An eight-digit suffix reaches at most 0xFFFFFFFF = 4294967295, which
                            // fits uint. A directly given index that is negative or larger fails
                            // conversion and leaves no packet. The index follows the header as a
                            // 32-bit dword.
                            uint? index = JsonParser.ToObject<uint?>(argument["index"]);
                            if (index != null)
                            {
                                MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_BROADCAST_COMMAND);
                                AddDwordParam(ref command.data, (uint)index);
                            }
                        }
                        break;
                    case OperationCommonEnum.GET_PRESET_SETTING_COMMAND_NAME_ID:
                        {
                            // Preset reads carry the preset id and then the preset item word.
                            ushort? id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id != null)
                            {
                                MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_PRESET_SETTING);
                                AddWordParam(ref command.data, (ushort)id);
                                // Only the NAME item is ever requested, since the operation name
                                // carries no item choice.
                                AddWordParam(ref command.data, CommonUICommand.PresetSettingArgument.NAME);
                            }
                        }
                        break;
                    case OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT:
                        // Same slot handling as the other slot reads, for example
                        // "GET_CONSUMPTION_BY_PRINT_COMMAND_0002" gives slot 2.
                        slot = JsonParser.ToObject<ushort?>(argument["slot"]);
                        if (slot != null)
                        {
                            MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_CONSUMPTION_BY_PRINT);
                            AddWordParam(ref command.data, (ushort)slot);
                        }
                        break;
                    case OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT:
                        slot = JsonParser.ToObject<ushort?>(argument["slot"]);
                        if (slot != null)
                        {
                            MakePacket(ref command.data, 0x10, CommonUICommand.FUNC_COMMON, CommonUICommand.CMD_CONSUMPTION_BY_MAINTENANCE);
                            AddWordParam(ref command.data, (ushort)slot);
                        }
                        break;
                }
            }

            // When no case wrote a packet, command.data stays as the base call left it.
            return command;
        }

        /// <summary>
        /// UIコマンドの生成対象か
        /// </summary>
        /// <param name="key">UIコマンドの操作キー</param>
        /// <returns>true：生成対象、false：対象外</returns>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // The argument here is a throwaway, because only the rewritten key matters for the
            // support check.
            JObject argument = new JObject();
            TranslateOperationString(ref key, ref argument);
            // "GET_EXPECTED_INK_COMMAND_00FF" becomes GET_EXPECTED_INK_COMMAND_SLOT and gives
            // true. The plain name "GET_EXPECTED_INK_COMMAND_SLOT" matches no pattern, because
            // "SLOT" is not hex, and it parses directly. A three-digit suffix matches nothing and
            // is looked up as it stands.
            return Enum.TryParse(key, out OperationCommonEnum operation) && SupportedOperations.Contains(operation);
        }

        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // The first pattern that matches wins, so list order only matters if two patterns ever
            // match one name.
            foreach (var item in TranslateString)
            {
                Match match = Regex.Match(key, item.Key);
                if (match.Success)
                {
                    key = item.Value;
                    // Group 0 is the whole match. Each pattern has exactly one named group, so the
                    // loop writes one key, taken from the group name.
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        // The regex admits only hex digits, so the parse cannot fail, and at most
                        // eight digits fit uint. For example,
                        // "GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_00A0" sets slot = 160.
                        argument[match.Groups[i].Name] = uint.Parse(match.Groups[i].Value, NumberStyles.HexNumber);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public CommonUICommandGenerator()
        {
            // Each pattern is the enum name with "^" in front and its trailing _SLOT, _INDEX or
            // _ID swapped for a named group of four hex digits, or eight for the index. For
            // example, GET_PRESET_SETTING_COMMAND_NAME_ID becomes
            // ^GET_PRESET_SETTING_COMMAND_NAME_(?<id>[a-fA-F0-9]{4})$. Upper- and lower-case hex
            // digits are both accepted.
            TranslateString = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT}", "_SLOT$", "_(?<slot>[a-fA-F0-9]{4})$"), $"{OperationCommonEnum.GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_EXPECTED_INK_COMMAND_SLOT}", "_SLOT$", "_(?<slot>[a-fA-F0-9]{4})$"), $"{OperationCommonEnum.GET_EXPECTED_INK_COMMAND_SLOT}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX}", "_INDEX$", "_(?<index>[a-fA-F0-9]{8})$"), $"{OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_PRESET_SETTING_COMMAND_NAME_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationCommonEnum.GET_PRESET_SETTING_COMMAND_NAME_ID}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT}", "_SLOT$", "_(?<slot>[a-fA-F0-9]{4})$"), $"{OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT}"),
                new KeyValuePair<string, string>(Regex.Replace($"^{OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT}", "_SLOT$", "_(?<slot>[a-fA-F0-9]{4})$"), $"{OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT}"),
            };
        }
    }
}

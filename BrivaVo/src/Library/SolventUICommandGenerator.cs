/*
 * Turns UI operation strings for the solvent unit into socket command packets. Each incoming key
 * is first matched against a table of regular expressions built in the constructor. A key ending
 * in hexadecimal fields is rewritten to its OperationSolventEnum name, and those fields are added
 * to the JSON argument as numbers. GenerateUICommand then lets the base class build the command
 * and parses the rewritten key as OperationSolventEnum. For a known operation whose required
 * arguments are present, it fills command.data through MakePacket and the Add*Param helpers.
 * IsSupportedOperationUICommand runs the same rewrite, so both methods accept the same key shapes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Newtonsoft.Json.Linq;

using BrivaVo.Common;
using BrivaVo.Common.Utility;

namespace BrivaVo.Library
{
    /// <summary>
    /// Solvent用のコマンドを生成するクラス
    /// </summary>
    public class SolventUICommandGenerator : UICommandGenerator
    {
        /// <summary>
        /// Ordered list of (pattern, enum name) pairs, filled once in the constructor and read by
        /// TranslateOperationString; the first pattern that matches a key wins.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString;

        /// <summary>
        /// UI用のコマンドを生成する。
        /// </summary>
        /// <param name="operationString">UI操作状態を示す文字列</param>
        /// <param name="argument">文字列から抽出する引数</param>
        /// <returns>UI用のSocketコマンド</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // Must run before the base call and before Enum.TryParse, because a key such as
            // "GET_HEATER_STATUS_COMMAND_0001" only parses once rewritten; the captured fields are
            // added to the caller's argument object, which stays changed after this method
            // returns.
            TranslateOperationString(ref operationString, ref argument);

            // The base class builds the command from the rewritten key and argument; the cases
            // below only write into its data.
            SocketCommand command = base.GenerateUICommand(operationString, argument);
            // A key that is not a solvent operation returns the base command as it is.
            if (Enum.TryParse(operationString, out OperationSolventEnum operation))
            {
                // Locals shared by the cases; each case reads only the argument fields it needs
                // and writes a packet only when all of them are non-null, otherwise command.data
                // is left as the base class set it.
                ushort? heater;
                byte? type;
                ushort? no;
                ushort? id;
                bool? value;
                uint? val32;
                switch (operation)
                {
                    case OperationSolventEnum.GET_HEATER_STATUS_COMMAND_HEATER:
                        heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                        if (heater != null)
                        {
                            // Read commands pass 0x0010 as the first MakePacket value and write
                            // commands pass 0x0008, while a matching get/set pair shares the third
                            // value, e.g. 0x0400 for both the preheating type get and set.
                            MakePacket(ref command.data, 0x0010, 0x0004, 0x0100);
                            AddWordParam(ref command.data, (ushort)heater);
                        }
                        break;
                    case OperationSolventEnum.GET_HEATER_SET_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0200);
                        break;
                    case OperationSolventEnum.GET_PREHEATING_TYPE_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0400);
                        break;
                    case OperationSolventEnum.GET_OPTION_HEATER_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0401);
                        break;
                    case OperationSolventEnum.GET_BLOWER_FAN_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0402);
                        break;
                    case OperationSolventEnum.GET_DRYING_TIME_COMMAND_TYPE:
                        type = JsonParser.ToObject<byte?>(argument["type"]);
                        if (type != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0004, 0x0403);
                            AddByteParam(ref command.data, (byte)type);
                        }
                        break;
                    case OperationSolventEnum.GET_HEATER_SETTING_COMMAND_HEATER:
                        heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                        if (heater != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0004, 0x0404);
                            AddWordParam(ref command.data, (ushort)heater);
                        }
                        break;
                    case OperationSolventEnum.GET_HEATER_POWER_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0405);
                        break;
                    case OperationSolventEnum.GET_DRYING_FEED_COMMAND_TYPE:
                        type = JsonParser.ToObject<byte?>(argument["type"]);
                        if (type != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0004, 0x0406);
                            AddByteParam(ref command.data, (byte)type);
                        }
                        break;
                    case OperationSolventEnum.GET_PREHEATING_TEMPERATURE_COMMAND:
                        MakePacket(ref command.data, 0x0010, 0x0004, 0x0407);
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_SETTING_NO_ID:
                        no = JsonParser.ToObject<ushort?>(argument["no"]);
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        // Example: key "GET_PRESET_SETTING_COMMAND_HEATER_SETTING_0003_0010" gives
                        // no = 3 and id = 16; since 3 is at most 32 the packet carries id 16 and
                        // then 0x0400 + 3 = 0x0403. A no above 32 produces no packet.
                        if (no != null && id != null && (ushort)no <= 32)
                        {
                            // Preset reads all use 0x0001 and 0x0409 and differ only in the second
                            // word: 0x0400 + no here, and the fixed values 0x0421 to 0x0426 in the
                            // cases below.
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, (ushort)(0x0400 + (ushort)no));
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_FEED_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0421);
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_PREHEATING_TYPE_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0422);
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_TIME_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0423);
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_POWER_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0424);
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_OPTION_HEATER_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0425);
                        }
                        break;
                    case OperationSolventEnum.GET_PRESET_SETTING_COMMAND_BLOWER_FAN_ID:
                        id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref command.data, 0x0010, 0x0001, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0426);
                        }
                        break;
                    // The preheating type is read from "value", not "type", and written as a
                    // single byte.
                    case OperationSolventEnum.SET_PREHEATING_TYPE_COMMAND:
                        type = JsonParser.ToObject<byte?>(argument["value"]);
                        if (type != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0400);
                            AddByteParam(ref command.data, (byte)type);
                        }
                        break;
                    case OperationSolventEnum.SET_OPTION_HEATER_COMMAND:
                        value = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0401);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    case OperationSolventEnum.SET_BLOWER_FAN_COMMAND:
                        value = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0402);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    case OperationSolventEnum.SET_DRYING_TIME_COMMAND_TYPE:
                        type = JsonParser.ToObject<byte?>(argument["type"]);
                        // Both fields are required; the packet carries the type byte first and
                        // then the 32-bit value.
                        val32 = JsonParser.ToObject<uint?>(argument["value"]);
                        if (val32 != null && type != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0403);
                            AddByteParam(ref command.data, (byte)type);
                            AddDwordParam(ref command.data, (uint)val32);
                        }
                        break;
                    case OperationSolventEnum.SET_HEATER_SETTING_COMMAND_HEATER:
                        heater = JsonParser.ToObject<ushort?>(argument["heater"]);
                        // val16 is declared here, but the whole switch body is one scope, so the
                        // preheating temperature case below reuses it.
                        ushort? val16 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (val16 != null && heater != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0404);
                            AddWordParam(ref command.data, (ushort)heater);
                            AddWordParam(ref command.data, (ushort)val16);
                        }
                        break;
                    case OperationSolventEnum.SET_HEATER_POWER_COMMAND:
                        value = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0405);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    case OperationSolventEnum.SET_DRYING_FEED_COMMAND_TYPE:
                        type = JsonParser.ToObject<byte?>(argument["type"]);
                        value = JsonParser.ToObject<bool?>(argument["value"]);
                        if (type != null && value != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0406);
                            AddByteParam(ref command.data, (byte)type);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    case OperationSolventEnum.SET_PREHEATING_TEMPERATURE_COMMAND:
                        // Reuses val16 from the heater setting case; it is assigned here before
                        // any read.
                        val16 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (val16 != null)
                        {
                            MakePacket(ref command.data, 0x0008, 0x0004, 0x0407);
                            AddWordParam(ref command.data, (ushort)val16);
                        }
                        break;
                }
            }
            return command;
        }

        /// <inheritdoc />
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // A throwaway argument keeps captured fields from reaching any caller; only the
            // rewritten key matters for this check.
            JObject dummyObjectArgument = new JObject();
            TranslateOperationString(ref key, ref dummyObjectArgument);

            // True only for keys that resolve to OperationSolventEnum after rewriting; operations
            // known only to the base class give false here.
            if (Enum.TryParse(key, out OperationSolventEnum c))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rewrites key in place using the first matching pattern in TranslateString and adds each
        /// named group to argument as a hexadecimal uint. If nothing matches, key and argument are
        /// untouched, so a plain enum name passes through, because its own suffix such as "_HEATER"
        /// is not a run of hex digits.
        /// </summary>
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            foreach(var target in TranslateString)
            {
                var match = Regex.Match(key, target.Key);
                if (match.Success)
                {
                    key = target.Value;
                    // Group 0 is the whole match, so captures start at index 1; every group in the
                    // patterns is named, so Name serves as the argument key. JObject.Add throws if
                    // argument already holds a property with that name.
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        // Example: "GET_HEATER_SETTING_COMMAND_00FF" captures heater "00FF",
                        // stored as 255. The patterns allow exactly 2 hex digits for type and 4
                        // for heater, no and id, so the values always fit the byte and ushort
                        // casts made in GenerateUICommand.
                        argument.Add(match.Groups[i].Name, uint.Parse(match.Groups[i].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    // Only the first matching pattern is applied.
                    break;
                }
            }
        }

        /// <summary>
        /// Builds each pattern from the enum name itself, so a renamed enum member changes its
        /// accepted key shape. Operations not listed here can only be matched by their exact enum
        /// name, with their arguments already present in the JSON.
        /// </summary>
        public SolventUICommandGenerator()
        {
            // Each pattern puts ^ in front of the name and replaces the trailing placeholder with
            // named hex groups; the $ in "_HEATER$" limits the replacement to the final
            // occurrence. For example, "^GET_DRYING_TIME_COMMAND_TYPE" becomes
            // "^GET_DRYING_TIME_COMMAND_(?<type>[a-fA-F0-9]{2})$", and "_NO_ID" becomes two
            // groups, no and id.
            TranslateString = new List<KeyValuePair<string, string>>
            {
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_HEATER_STATUS_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_HEATER_STATUS_COMMAND_HEATER}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_DRYING_TIME_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"), $"{OperationSolventEnum.GET_DRYING_TIME_COMMAND_TYPE}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_HEATER_SETTING_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_HEATER_SETTING_COMMAND_HEATER}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_DRYING_FEED_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"), $"{OperationSolventEnum.GET_DRYING_FEED_COMMAND_TYPE}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_SETTING_NO_ID}", "_NO_ID$", "_(?<no>[a-fA-F0-9]{4})_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_SETTING_NO_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_FEED_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_FEED_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_PREHEATING_TYPE_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_PREHEATING_TYPE_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_TIME_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_TIME_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_POWER_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_POWER_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_OPTION_HEATER_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_OPTION_HEATER_ID}"),
                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_BLOWER_FAN_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.GET_PRESET_SETTING_COMMAND_BLOWER_FAN_ID}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.SET_DRYING_TIME_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"), $"{OperationSolventEnum.SET_DRYING_TIME_COMMAND_TYPE}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.SET_HEATER_SETTING_COMMAND_HEATER}", "_HEATER$", "_(?<heater>[a-fA-F0-9]{4})$"), $"{OperationSolventEnum.SET_HEATER_SETTING_COMMAND_HEATER}"),

                 new KeyValuePair<string, string>(Regex.Replace($"^{OperationSolventEnum.SET_DRYING_FEED_COMMAND_TYPE}", "_TYPE$", "_(?<type>[a-fA-F0-9]{2})$"), $"{OperationSolventEnum.SET_DRYING_FEED_COMMAND_TYPE}"),
            };
        }

    }
}

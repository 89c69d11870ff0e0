/*
 * Builds the JSON result for a UI command of the common function. The override first lets the base
 * interpreter build the result. It then strips the trailing notify index or nack reason from the
 * argument. For GET replies, it names the operation after the request arguments echoed at the
 * start of the payload. For notifies and acks, it adds the decoded values keyed by parameter name.
 * Both helpers are static and work on the JObject passed by reference. A payload whose length does
 * not fit its role's layout still returns the result, just without the values for that role.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// 共通UIコマンド(機能番号0x01)を解析するクラス
    /// </summary>
    public class CommonUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public CommonUICommandInterpreter() : base()
        {
        }

        /// <summary>
        /// UIコマンドの解析機能
        /// </summary>
        /// <param name="type">コマンド種別</param>
        /// <param name="func">機能番号</param>
        /// <param name="role">ロール番号</param>
        /// <param name="argument">各操作用の値</param>
        /// <param name="arrivalTime">命令到達時刻</param>
        /// <returns>成功：解析結果、他機能のパケット：null</returns>
        protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // Packets of other functions are left to their own interpreters.
            if (func != CommonUICommand.FUNC_COMMON)
            {
                // Returning null before the base is called means this interpreter never parses a
                // packet of another function.
                return null;
            }

            // A null from the base is passed straight back, so none of the trimming or decoding
            // below runs for that packet.
            JObject result = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (result == null)
            {
                return result;
            }

            // A notify ends with its 4-byte broadcast index and a nack with its 2-byte reason; the
            // base has read them, so only the parameter bytes are kept.
            int size = argument.Length;
            // Type 0 is tested first, so a notify loses only its 4 bytes and never also the 2 of a
            // nack. Example: a 10-byte notify leaves 6 parameter bytes, a 2-byte nack leaves 0,
            // and any other type keeps its full length.
            if (type == 0)
            {
                size -= 4;
            }
            else if ((type & 0x20) != 0)
            {
                size -= 2;
            }
            if (size < 0)
            {
                // A notify shorter than 4 bytes or a nack shorter than 2 cannot hold its trailer,
                // so the whole packet yields null rather than a partial result.
                return null;
            }

            // param is a copy of the leading bytes only, so the helpers can never read the
            // trailer, and size equals param.Length from here on.
            byte[] param = new byte[size];
            Array.Copy(argument, 0, param, 0, size);

            // An ack or nack of a GET (bit 0x10) is named after the operation that was sent.
            if ((type & 0x10) != 0)
            {
                // Naming happens before values are added, so an ack of a GET gets both a name and
                // values. A nack of a GET without bit 0x40 gets only the name.
                SetGetOperation(ref result, role, param, size);
            }

            // Notifies (type 0) and acks (bit 0x40) carry values.
            if (type == 0 || (type & 0x40) != 0)
            {
                // Notifies and acks go through the same role switch, so both fill the same
                // parameter names.
                AddCommonParams(ref result, role, param, size);
            }

            // A role or size that matches no case leaves the result with nothing added by the
            // helpers.
            return result;
        }

        /// <summary>
        /// Names a GET ack/nack; arguments echoed at the start of the payload become the suffix of
        /// the operation name, as the generator's patterns read it.
        /// </summary>
        private static void SetGetOperation(ref JObject value, ushort role, byte[] argument, int size)
        {
            // Roles with no echoed argument map to one fixed name. Roles whose name carries a
            // slot, index or preset are only named when the payload is long enough to hold that
            // argument. Unknown roles get no name here.
            switch (role)
            {
                case CommonUICommand.CMD_UI_STATE:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_UI_STATE_COMMAND}");
                    break;
                case CommonUICommand.CMD_WARNING:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_WARNING_COMMAND}");
                    break;
                case CommonUICommand.CMD_INK_SUPPLY_UNIT_STATUS:
                    if (2 <= size)
                    {
                        // Example: slot word 3 formats with X4 as 0003, so the trailing _SLOT
                        // becomes _0003, giving GET_INK_SUPPLY_UNIT_STATUS_COMMAND_0003. The $
                        // anchor limits the replacement to the suffix.
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT}", "_SLOT$", $"_{GetWordParam(argument, 0):X4}"));
                    }
                    break;
                case CommonUICommand.CMD_PROGRESS:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_PROGRESS_COMMAND}");
                    break;
                case CommonUICommand.CMD_WORK_AREA:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_WORK_AREA_COMMAND}");
                    break;
                case CommonUICommand.CMD_JOB_NAME:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_JOB_NAME_COMMAND}");
                    break;
                case CommonUICommand.CMD_JOB_SHEET:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_JOB_SHEET_COMMAND}");
                    break;
                case CommonUICommand.CMD_JOB_SIZE:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_JOB_SIZE_COMMAND}");
                    break;
                case CommonUICommand.CMD_INTERNAL_FLAG:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_INTERNAL_FLAG_COMMAND}");
                    break;
                case CommonUICommand.CMD_CURRENT_MEDIA:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_CURRENT_MEDIA_COMMAND}");
                    break;
                case CommonUICommand.CMD_JOB_ID:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_JOB_ID_COMMAND}");
                    break;
                case CommonUICommand.CMD_INK_SUPPLY_UNIT_SLOTS:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_INK_SUPPLY_UNIT_SLOTS_COMMAND}");
                    break;
                case CommonUICommand.CMD_EXPECTED_INK:
                    if (2 <= size)
                    {
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_EXPECTED_INK_COMMAND_SLOT}", "_SLOT$", $"_{GetWordParam(argument, 0):X4}"));
                    }
                    break;
                case CommonUICommand.CMD_LAST_BROADCAST_INDEX:
                    SetOperation(ref value, $"{OperationCommonEnum.GET_LAST_BROADCAST_INDEX_COMMAND}");
                    break;
                case CommonUICommand.CMD_BROADCAST_COMMAND:
                    if (4 <= size)
                    {
                        // Index 26 gives "GET_BROADCAST_COMMAND_0000001A", the name UICommandModel sent.
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX}", "_INDEX$", $"_{GetDwordParam(argument, 0):X8}"));
                    }
                    break;
                case CommonUICommand.CMD_PRESET_SETTING:
                    // The preset id word is at offset 0 and the item word at 2. Only a name
                    // request is named, and the && keeps the item word from being read when fewer
                    // than 4 bytes came back.
                    if (4 <= size && GetWordParam(argument, 2) == CommonUICommand.PresetSettingArgument.NAME)
                    {
                        // Example: preset id 5 replaces _ID with _0005.
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_PRESET_SETTING_COMMAND_NAME_ID}", "_ID$", $"_{GetWordParam(argument, 0):X4}"));
                    }
                    break;
                case CommonUICommand.CMD_CONSUMPTION_BY_PRINT:
                    if (2 <= size)
                    {
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT}", "_SLOT$", $"_{GetWordParam(argument, 0):X4}"));
                    }
                    break;
                case CommonUICommand.CMD_CONSUMPTION_BY_MAINTENANCE:
                    if (2 <= size)
                    {
                        SetOperation(ref value, Regex.Replace($"{OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT}", "_SLOT$", $"_{GetWordParam(argument, 0):X4}"));
                    }
                    break;
                // Other roles get no operation name from this method.
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the values of a notify (role 0x00xx) or of the ack of its GET (role 0x01xx and
        /// others). Per-slot and per-preset values are objects keyed by the decimal slot or preset.
        /// </summary>
        private static void AddCommonParams(ref JObject value, ushort role, byte[] argument, int size)
        {
            // Most cases demand the exact byte count of their layout, so a payload one byte short
            // or long adds nothing for that role. Each pair of roles shares a case because the
            // change notify and the GET ack are decoded with one layout.
            switch (role)
            {
                case CommonUICommand.CMD_CHANGE_UI_STATE:
                case CommonUICommand.CMD_UI_STATE:
                    // UI_STATE_INDEX comes last: its change is what the D2C and notification
                    // functions wait for before reading the other three.
                    if (size == 12)
                    {
                        // Offsets: state word 0–1, detail word 2–3, sequence dword 4–7 and index
                        // dword 8–11, which is why exactly 12 bytes are required.
                        AddParams(ref value, $"{ParameterCommonEnum.UI_STATE}", GetWordParam(argument, 0));
                        AddParams(ref value, $"{ParameterCommonEnum.UI_DETAIL}", GetWordParam(argument, 2));
                        AddParams(ref value, $"{ParameterCommonEnum.UI_SEQUENCE}", GetDwordParam(argument, 4));
                        AddParams(ref value, $"{ParameterCommonEnum.UI_STATE_INDEX}", GetDwordParam(argument, 8));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_WARNING:
                case CommonUICommand.CMD_WARNING:
                    {
                        // Each byte is one active warning code; an empty list clears them all.
                        var warnings = argument.ToList();
                        // A flag is true only if its code appears anywhere in the list, so
                        // duplicates and unknown codes change nothing. All four flags are written
                        // every time, so a code that is absent reads as false.
                        AddParams(ref value, $"{ParameterCommonEnum.B_WARNING_DRAIN_BOTTLE}", warnings.Contains(CommonUICommand.WarningArgument.DRAIN_BOTTLE));
                        AddParams(ref value, $"{ParameterCommonEnum.B_WARNING_MANUAL_CLEANING}", warnings.Contains(CommonUICommand.WarningArgument.MANUAL_CLEANING));
                        AddParams(ref value, $"{ParameterCommonEnum.B_WARNING_WIPER_CHANGE}", warnings.Contains(CommonUICommand.WarningArgument.WIPER_CHANGE));
                        AddParams(ref value, $"{ParameterCommonEnum.B_WARNING_HEAD_PROTECTION}", warnings.Contains(CommonUICommand.WarningArgument.HEAD_PROTECTION));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_INK_SUPPLY_UNIT_STATUS:
                case CommonUICommand.CMD_INK_SUPPLY_UNIT_STATUS:
                    // Slot word, status word, then remain, capacity and expiration date (seconds
                    // from 2000-01-01) as dwords.
                    if (size == 16)
                    {
                        // The slot is keyed by its decimal text, so slot 10 becomes key "10",
                        // unlike the hex form used in operation names.
                        string slot = $"{GetWordParam(argument, 0)}";
                        AddParams(ref value, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}", new JObject { { slot, GetWordParam(argument, 2) } });
                        AddParams(ref value, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}", new JObject { { slot, GetDwordParam(argument, 4) } });
                        AddParams(ref value, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_CAPACITY}", new JObject { { slot, GetDwordParam(argument, 8) } });
                        AddParams(ref value, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_EXPIRATION_DATE}", new JObject { { slot, GetDwordParam(argument, 12) } });
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_PROGRESS:
                case CommonUICommand.CMD_PROGRESS:
                    if (size == 8)
                    {
                        // Exactly 8 bytes: the current count at offset 0 and the maximum at offset
                        // 4.
                        AddParams(ref value, $"{ParameterCommonEnum.PROGRESS_NOW}", GetDwordParam(argument, 0));
                        AddParams(ref value, $"{ParameterCommonEnum.PROGRESS_MAX}", GetDwordParam(argument, 4));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_WORK_AREA:
                case CommonUICommand.CMD_WORK_AREA:
                    if (size == 9)
                    {
                        // Width at offset 0, length at 4 and the base-point flag as the single
                        // byte at 8 make up the required 9 bytes.
                        AddParams(ref value, $"{ParameterCommonEnum.WORK_AREA_WIDTH}", GetDwordParam(argument, 0));
                        AddParams(ref value, $"{ParameterCommonEnum.WORK_AREA_LENGTH}", GetDwordParam(argument, 4));
                        AddParams(ref value, $"{ParameterCommonEnum.B_BASE_POINT}", GetBoolParam(argument, 8));
                    }
                    break;

                // The name takes the whole parameter block from offset 0, so there is no length
                // check. The sheet and job id cases below read their strings the same way.
                case CommonUICommand.CMD_CHANGE_JOB_NAME:
                case CommonUICommand.CMD_JOB_NAME:
                    // An empty payload is an empty name: the job has ended.
                    AddParams(ref value, $"{ParameterCommonEnum.JOB_NAME}", GetStringParam(argument, 0));
                    break;

                case CommonUICommand.CMD_CHANGE_JOB_SHEET:
                case CommonUICommand.CMD_JOB_SHEET:
                    AddParams(ref value, $"{ParameterCommonEnum.JOB_SHEET}", GetStringParam(argument, 0));
                    break;

                case CommonUICommand.CMD_CHANGE_JOB_SIZE:
                case CommonUICommand.CMD_JOB_SIZE:
                    if (size == 8)
                    {
                        AddParams(ref value, $"{ParameterCommonEnum.JOB_SIZE_FEED}", GetDwordParam(argument, 0));
                        AddParams(ref value, $"{ParameterCommonEnum.JOB_SIZE_SCAN}", GetDwordParam(argument, 4));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_INTERNAL_FLAG:
                case CommonUICommand.CMD_INTERNAL_FLAG:
                    {
                        // Each byte is one flag that is set, as in the warning list.
                        var flags = argument.ToList();
                        // All six flags are written each time, each true only when its code is
                        // present in the list.
                        AddParams(ref value, $"{ParameterCommonEnum.B_IN_MENU}", flags.Contains(CommonUICommand.InternalFlagsArgument.IN_MENU));
                        AddParams(ref value, $"{ParameterCommonEnum.B_SUB_POWER_OFF_REQUEST}", flags.Contains(CommonUICommand.InternalFlagsArgument.SUB_POWER_OFF_REQUEST));
                        AddParams(ref value, $"{ParameterCommonEnum.B_BUSY}", flags.Contains(CommonUICommand.InternalFlagsArgument.BUSY));
                        AddParams(ref value, $"{ParameterCommonEnum.B_SERVICE_MODE_PROTECT}", flags.Contains(CommonUICommand.InternalFlagsArgument.SERVICE_MODE_PROTECT));
                        AddParams(ref value, $"{ParameterCommonEnum.B_SETUP}", flags.Contains(CommonUICommand.InternalFlagsArgument.SETUP));
                        AddParams(ref value, $"{ParameterCommonEnum.B_SERVICE_MODE}", flags.Contains(CommonUICommand.InternalFlagsArgument.SERVICE_MODE));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_INK_SUPPLY_UNIT_INFO:
                case CommonUICommand.CMD_EXPECTED_INK:
                    // Slot word, then the ink word (material in the high byte, colour in the low).
                    if (size == 4)
                    {
                        // Example: slot 2 with ink word 0x0103 adds {"2": 259} under EXPECTED_INK.
                        AddParams(ref value, $"{ParameterCommonEnum.EXPECTED_INK}", new JObject { { $"{GetWordParam(argument, 0)}", GetWordParam(argument, 2) } });
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_CURRENT_MEDIA:
                case CommonUICommand.CMD_CURRENT_MEDIA:
                    if (size == 2)
                    {
                        AddParams(ref value, $"{ParameterCommonEnum.CURRENT_MEDIA}", GetWordParam(argument, 0));
                    }
                    break;

                case CommonUICommand.CMD_CHANGE_JOB_ID:
                case CommonUICommand.CMD_JOB_ID:
                    AddParams(ref value, $"{ParameterCommonEnum.JOB_ID}", GetStringParam(argument, 0));
                    break;

                case CommonUICommand.CMD_INK_SUPPLY_UNIT_SLOTS:
                    if (size == 2)
                    {
                        // The slot count has no change-notify role in this switch, so it only
                        // comes from the GET ack.
                        AddParams(ref value, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM}", GetWordParam(argument, 0));
                    }
                    break;

                case CommonUICommand.CMD_LAST_BROADCAST_INDEX:
                    if (size == 4)
                    {
                        // The last index is a bare dword, so exactly 4 bytes are required.
                        AddParams(ref value, $"{ParameterCommonEnum.LAST_BROADCAST_INDEX}", GetDwordParam(argument, 0));
                    }
                    break;

                case CommonUICommand.CMD_BROADCAST_COMMAND:
                    // Index dword, time dword (seconds from 2000-01-01 UTC), then the broadcast
                    // packet as it was sent, without its trailing index; UICommandModel appends
                    // the index and feeds it back in.
                    if (12 <= size)
                    {
                        // Example: 20 parameter bytes give the index at 0–3, the time at 4–7 and a
                        // 12-byte command. With the minimum of 12 bytes, the command is 4 bytes
                        // long.
                        var command = new byte[size - 8];
                        Array.Copy(argument, 8, command, 0, size - 8);
                        // A time dword of 86400 gives 2000-01-02T00:00:00+00:00.
                        AddParams(ref value, $"{ParameterCommonEnum.BROADCAST_COMMAND}", new JObject
                        {
                            { "index", GetDwordParam(argument, 0) },
                            { "time", new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero).AddSeconds(GetDwordParam(argument, 4)) },
                            { "command", command },
                        });
                    }
                    break;

                case CommonUICommand.CMD_PRESET_SETTING:
                    // Preset id word, item word, then the value; only the name is read here.
                    if (4 <= size && GetWordParam(argument, 2) == CommonUICommand.PresetSettingArgument.NAME)
                    {
                        // The name string starts at offset 4, after the id and item words, and is
                        // keyed by the preset id in decimal.
                        AddParams(ref value, $"{ParameterCommonEnum.PRESET_SETTING_NAME}", new JObject { { $"{GetWordParam(argument, 0)}", GetStringParam(argument, 4) } });
                    }
                    break;

                case CommonUICommand.CMD_CONSUMPTION_BY_PRINT:
                    if (size == 6)
                    {
                        // A slot word at 0 and a dword amount at 2 make exactly 6 bytes, and the
                        // slot keys the object in decimal.
                        AddParams(ref value, $"{ParameterCommonEnum.CONSUMPTION_BY_PRINT}", new JObject { { $"{GetWordParam(argument, 0)}", GetDwordParam(argument, 2) } });
                    }
                    break;

                case CommonUICommand.CMD_CONSUMPTION_BY_MAINTENANCE:
                    if (size == 6)
                    {
                        AddParams(ref value, $"{ParameterCommonEnum.CONSUMPTION_BY_MAINTENANCE}", new JObject { { $"{GetWordParam(argument, 0)}", GetDwordParam(argument, 2) } });
                    }
                    break;

                // Unlisted roles add no values, so the result keeps only what the base and the GET
                // naming gave it.
                default:
                    break;
            }
        }
    }
}

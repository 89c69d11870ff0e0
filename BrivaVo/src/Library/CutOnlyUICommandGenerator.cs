/*
 * Turns a named cutting operation and its JSON argument into a SocketCommand, extending the packet
 * building of the base UICommandGenerator. GenerateUICommand first lets the base class build the
 * command. It then parses the name into OperationCutOnlyEnum and fills cmd.data with a header from
 * MakePacket followed by zero, one or two parameters taken from the argument.
 * IsSupportedOperationUICommand answers whether a key belongs to this set, after first passing it
 * through the regex table used by TranslateOperationString. That table carries no state beyond the
 * entries already in the list.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using static BrivaVo.Library.CutOnlyUICommand;

namespace BrivaVo.Library
{
    /// <summary>
    /// Handles only names that parse into OperationCutOnlyEnum; every other operation string keeps
    /// whatever the base generator produced.
    /// </summary>
    public class CutOnlyUICommandGenerator : UICommandGenerator
    {
        /// <summary>
        /// The result is always the command built by the base call; the cases below only write into
        /// its data field and never replace cmd itself.
        /// </summary>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // Runs before any parsing so that unknown names, unmatched enum members and rejected
            // arguments all still return a command the base class built.
            SocketCommand cmd = base.GenerateUICommand(operationString, argument);
            OperationCutOnlyEnum ope_name;

            // Enum.TryParse is case-sensitive here and also accepts a string of digits, which
            // yields a numeric enum value that reaches the switch but hits a case only if it
            // equals a listed member.
            if (Enum.TryParse(operationString, out ope_name))
            {
                // Each case writes one packet: a GET, SET or REQ code, a group id, an item id,
                // then the parameters in the order the Add calls appear.
                switch (ope_name)
                {
                    // GET cases send no parameters; each one differs from the others only in the
                    // item id passed after DID_TEST_FUNC_SETTING.
                    case OperationCutOnlyEnum.GET_CROP_CUT_ADJUST_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_AdjustStopPos);
                        break;

                    case OperationCutOnlyEnum.GET_CUT_FEED_CALIBRATION_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CalibFeedPos);
                        break;

                    case OperationCutOnlyEnum.GET_CUT_SCAN_CALIBRATION_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CalibScanPos);
                        break;

                    case OperationCutOnlyEnum.GET_PREFEED_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_PreFeedSheet);
                        break;

                    case OperationCutOnlyEnum.GET_PRIORITIZE_CUT_COMMAND_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_PriorityCutData);
                        break;

                    case OperationCutOnlyEnum.GET_CUT_FORCE_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CuterForce);
                        break;
                    case OperationCutOnlyEnum.GET_CUTTER_OFFSET_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CuterOffset);
                        break;
                    case OperationCutOnlyEnum.GET_CUT_SPEED_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CuterSpeed);
                        break;
                    case OperationCutOnlyEnum.GET_CUT_UP_SPEED_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CuterSpeedUp);
                        break;
                    case OperationCutOnlyEnum.GET_OVERCUT_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_Overcut);
                        break;
                    case OperationCutOnlyEnum.GET_SMOOTHING_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_Smoothing);
                        break;
                    case OperationCutOnlyEnum.GET_OVERLAP_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_Overlap);
                        break;
                    case OperationCutOnlyEnum.GET_PERFORATE_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_Perforate);
                        break;
                    case OperationCutOnlyEnum.GET_CUTTING_TIME_COMMAND:
                        MakePacket(ref cmd.data, CMD_GET, DID_TEST_FUNC_SETTING, did_CuttingTimePopup);
                        break;
                    // Uses the same item id as GET_CUTTING_TIME_COMMAND and differs only by
                    // sending CMD_REQ instead of CMD_GET.
                    case OperationCutOnlyEnum.REQ_CUTTING_TIME_COMMAND:
                        MakePacket(ref cmd.data, CMD_REQ, DID_TEST_FUNC_SETTING, did_CuttingTimePopup);
                        break;
                    // Expects "value" to be an object with integer fields "feed" and "scan". If
                    // "value" is missing or is not an object, the pattern fails and nothing is
                    // written to cmd.data.
                    case OperationCutOnlyEnum.SET_CROP_CUT_ADJUST_COMMAND:
                        if (argument["value"] is JObject argJAdj)
                        {
                            // Read as signed int and only later cast to uint, so a negative input
                            // such as -1 is sent as 4294967295 in the default unchecked context.
                            int? AdjFeed = JsonParser.ToObject<int?>(argJAdj["feed"]);
                            int? AdjScan = JsonParser.ToObject<int?>(argJAdj["scan"]);

                            // Both fields must be present. If only one of them comes back null, no
                            // packet is made at all, so a single field is never sent on its own.
                            if (AdjFeed != null
                                && AdjScan != null)
                            {
                                MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_AdjustStopPos);

                                // Feed is written first and scan second; swapping these two calls
                                // changes which value occupies which dword in the packet.
                                AddDwordParam(ref cmd.data, (uint)AdjFeed);
                                AddDwordParam(ref cmd.data, (uint)AdjScan);
                            }
                        }
                        break;
                    // Same shape as the crop adjust case, but the fields are "numerator" and
                    // "denominator" and are read directly as uint. Numerator is written before
                    // denominator.
                    case OperationCutOnlyEnum.SET_CUT_FEED_CALIBRATION_COMMAND:
                        if (argument["value"] is JObject argJFeed)
                        {
                            uint? Feednumerator = JsonParser.ToObject<uint?>(argJFeed["numerator"]);
                            uint? Feeddenominator = JsonParser.ToObject<uint?>(argJFeed["denominator"]);

                            if (Feednumerator != null
                                && Feeddenominator != null)
                            {
                                MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CalibFeedPos);

                                AddDwordParam(ref cmd.data, (uint)Feednumerator);
                                AddDwordParam(ref cmd.data, (uint)Feeddenominator);
                            }
                        }
                        break;
                    // Mirrors the feed calibration case exactly except for the item id
                    // did_CalibScanPos.
                    case OperationCutOnlyEnum.SET_CUT_SCAN_CALIBRATION_COMMAND:
                        if (argument["value"] is JObject argJScan)
                        {
                            uint? Scannumerator = JsonParser.ToObject<uint?>(argJScan["numerator"]);
                            uint? Scandenominator = JsonParser.ToObject<uint?>(argJScan["denominator"]);

                            if (Scannumerator != null
                                && Scandenominator != null)
                            {
                                MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CalibScanPos);

                                AddDwordParam(ref cmd.data, (uint)Scannumerator);
                                AddDwordParam(ref cmd.data, (uint)Scandenominator);
                            }
                        }
                        break;
                    case OperationCutOnlyEnum.SET_PREFEED_COMMAND:
                        // The type pattern matches whenever the nullable bool has a value, so an
                        // explicit false still sends a SET packet; only an absent or unconvertible
                        // value skips it.
                        if (JsonParser.ToObject<bool?>(argument["value"]) is bool arg_pf_bool)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_PreFeedSheet);
                            AddBoolParam(ref cmd.data, (bool)arg_pf_bool);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_PRIORITIZE_CUT_COMMAND_COMMAND:
                        if (JsonParser.ToObject<bool?>(argument["value"]) is bool arg_pc_bool)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_PriorityCutData);
                            AddBoolParam(ref cmd.data, (bool)arg_pc_bool);
                        }
                        break;
                    // Word-sized settings read "value" as ushort. A value that yields no ushort,
                    // for example a missing key, leaves cmd.data as the base built it.
                    case OperationCutOnlyEnum.SET_CUT_FORCE_COMMAND:
                        if (JsonParser.ToObject<ushort?>(argument["value"]) is ushort arg_cf_wd)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CuterForce);
                            AddWordParam(ref cmd.data, (ushort)arg_cf_wd);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_CUTTER_OFFSET_COMMAND:
                        if (JsonParser.ToObject<ushort?>(argument["value"]) is ushort arg_cofs_wd)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CuterOffset);
                            AddWordParam(ref cmd.data, (ushort)arg_cofs_wd);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_CUT_SPEED_COMMAND:
                        if (JsonParser.ToObject<ushort?>(argument["value"]) is ushort arg_cs_wd)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CuterSpeed);
                            AddWordParam(ref cmd.data, (ushort)arg_cs_wd);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_CUT_UP_SPEED_COMMAND:
                        if (JsonParser.ToObject<ushort?>(argument["value"]) is ushort arg_cup_wd)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_CuterSpeedUp);
                            AddWordParam(ref cmd.data, (ushort)arg_cup_wd);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_OVERCUT_COMMAND:
                        if (JsonParser.ToObject<bool?>(argument["value"]) is bool arg_oc_bool)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_Overcut);
                            AddBoolParam(ref cmd.data, (bool)arg_oc_bool);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_SMOOTHING_COMMAND:
                        if (JsonParser.ToObject<bool?>(argument["value"]) is bool arg_sm_bool)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_Smoothing);
                            AddBoolParam(ref cmd.data, (bool)arg_sm_bool);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_OVERLAP_COMMAND:
                        // The only setting sent as a single byte parameter; "value" must yield a
                        // byte, so an input of 300 gives no byte and no packet.
                        if (JsonParser.ToObject<byte?>(argument["value"]) is byte arg_ol_bt)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_Overlap);
                            AddByteParam(ref cmd.data, (byte)arg_ol_bt);
                        }
                        break;
                    case OperationCutOnlyEnum.SET_PERFORATE_COMMAND:
                        if (JsonParser.ToObject<bool?>(argument["value"]) is bool arg_pe_bool)
                        {
                            MakePacket(ref cmd.data, CMD_SET, DID_TEST_FUNC_SETTING, did_Perforate);
                            AddBoolParam(ref cmd.data, (bool)arg_pe_bool);
                        }
                        break;

                    // The six test pattern requests share the same header and trailing zero dword
                    // and take no argument. They differ only in the first dword, which counts up
                    // from 8192u in this case to 8197u for SELF_CUT.
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CROSSSQUARECIRCLE:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8192u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CIRCLESQUARE:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8193u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CROPTOOLADJUST:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8194u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA1:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8195u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA2:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8196u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    case OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SELF_CUT:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 773);
                        AddDwordParam(ref cmd.data, 8197u);
                        AddDwordParam(ref cmd.data, 0);
                        break;
                    // Preset lookups read "id" rather than "value". They send two words: the
                    // caller's id first, then the member of OperationCutConfigEnum fixed by the
                    // case.
                    case OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID:
                        if (JsonParser.ToObject<ushort?>(argument["id"]) is ushort arg_cf_id)
                        {
                            MakePacket(ref cmd.data, CMD_GET, 1, 1033);
                            AddWordParam(ref cmd.data, (ushort)arg_cf_id);
                            // The enum member is cast to ushort, so its numeric value must fit in
                            // 16 bits to reach the packet unchanged.
                            AddWordParam(ref cmd.data, (ushort)OperationCutConfigEnum.CUT_FORCE_ID);
                        }
                        break;
                    case OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID:
                        if (JsonParser.ToObject<ushort?>(argument["id"]) is ushort arg_cs_id)
                        {
                            MakePacket(ref cmd.data, CMD_GET, 1, 1033);
                            AddWordParam(ref cmd.data, (ushort)arg_cs_id);
                            AddWordParam(ref cmd.data, (ushort)OperationCutConfigEnum.CUT_SPEED_ID);
                        }
                        break;
                    case OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_OFFSET_ID:
                        if (JsonParser.ToObject<ushort?>(argument["id"]) is ushort arg_cofs_id)
                        {
                            MakePacket(ref cmd.data, CMD_GET, 1, 1033);
                            AddWordParam(ref cmd.data, (ushort)arg_cofs_id);
                            AddWordParam(ref cmd.data, (ushort)OperationCutConfigEnum.CUT_OFFSET_ID);
                        }
                        break;
                    case OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID:
                        if (JsonParser.ToObject<ushort?>(argument["id"]) is ushort arg_cup_id)
                        {
                            MakePacket(ref cmd.data, CMD_GET, 1, 1033);
                            AddWordParam(ref cmd.data, (ushort)arg_cup_id);
                            AddWordParam(ref cmd.data, (ushort)OperationCutConfigEnum.CUTUP_SPEED_ID);
                        }
                        break;
                    case OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_QUALITY_ID:
                        if (JsonParser.ToObject<ushort?>(argument["id"]) is ushort arg_cq_id)
                        {
                            MakePacket(ref cmd.data, CMD_GET, 1, 1033);
                            AddWordParam(ref cmd.data, (ushort)arg_cq_id);
                            AddWordParam(ref cmd.data, (ushort)OperationCutConfigEnum.CUT_QUALITY_ID);
                        }
                        break;
                    // Sheet type requests take no argument. The single word parameter is the
                    // OperationCutSheetEnum member named by the case.
                    case OperationCutOnlyEnum.REQ_SETUP_SHEET_TYPE_COMMAND_ROLL:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 520);
                        AddWordParam(ref cmd.data, (ushort)OperationCutSheetEnum.ROLL);
                        break;
                    case OperationCutOnlyEnum.REQ_SETUP_SHEET_TYPE_COMMAND_EDGE:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 520);
                        AddWordParam(ref cmd.data, (ushort)OperationCutSheetEnum.EDGE);
                        break;
                    case OperationCutOnlyEnum.REQ_SETUP_SHEET_TYPE_COMMAND_PIECE:
                        MakePacket(ref cmd.data, CMD_REQ, 1, 520);
                        AddWordParam(ref cmd.data, (ushort)OperationCutSheetEnum.PIECE);
                        break;

                }
            }

            // Reached for every path, including failed enum parsing and rejected arguments, which
            // return the base command unchanged.
            return cmd;
        }

        /// <summary>
        /// Returns true only when the key, after any regex rewrite, parses as an
        /// OperationCutOnlyEnum name or as a digit string.
        /// </summary>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // Serves only as a sink for values captured by the regex; it is discarded once the
            // check is done.
            JObject arg = new JObject();
            // The ref applies to the local parameter copy, so a rewritten key affects only this
            // check and not the caller's string.
            TranslateOperationString(ref key, ref arg);

            // The discard keeps just the success flag, since the parsed value is not needed here.
            if (Enum.TryParse(key, out OperationCutOnlyEnum _))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ordered pairs of regex pattern and replacement operation name. List order decides
        /// precedence, because TranslateOperationString stops at the first pattern that matches.
        /// </summary>
        private readonly List<KeyValuePair<string, string>>
            TranslateString = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Rewrites key in place when a pattern matches and adds each captured group to argument as
        /// an unsigned number. When no pattern matches, or the list is empty, both key and argument
        /// are left untouched.
        /// </summary>
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // Patterns are tried in list order, so a broad pattern placed early hides any later
            // pattern that would also match.
            foreach (var trans_string in TranslateString)
            {
                // Regex.Match searches anywhere in the key unless the pattern itself is anchored
                // with ^ and $.
                Match ma_ret = Regex.Match(key, trans_string.Key);
                if (ma_ret.Success)
                {
                    // The whole key is replaced by the table value, not only the matched part.
                    key = trans_string.Value;
                    // Starts at 1 because group 0 is the entire match. Unnamed groups are added
                    // under their number as a string, such as "1".
                    for (var i = 1; i < ma_ret.Groups.Count; i++)
                    {
                        // Each capture is parsed as hexadecimal, so "1A" becomes 26. A capture
                        // that is not valid hex throws FormatException, and a group name already
                        // present in argument makes JObject.Add throw.
                        argument.Add(ma_ret.Groups[i].Name, uint.Parse(ma_ret.Groups[i].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    // Returns right after the first match, so later patterns never see the
                    // rewritten key and are not applied on top of it.
                    return;
                }
            }
        }
    }
}

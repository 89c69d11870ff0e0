/*
 * Turns print-cut operation names and their JSON arguments into socket commands. The base
 * generator builds each command first, then this class writes a packet into its data for every
 * print-cut operation it recognises. Operation names may end in four-digit hexadecimal IDs;
 * TranslateOperationString maps such names back to their enum member name and moves the parsed
 * numbers into the argument object. Both GenerateUICommand and IsSupportedOperationUICommand run
 * that translation before parsing the name as an OperationPrintCutEnum. In each switch case,
 * MakePacket gets three header values, and then bool, byte, word or dword parameters are appended,
 * either read from the argument or fixed per case. A name that is not an enum member, or a case
 * whose required argument values come back null, leaves the command as the base generator returned
 * it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrivaVo.Common;
using BrivaVo.Common.Utility;

namespace BrivaVo.Library
{
    /// <summary>
    /// プリントカット専用UIコマンドクラス
    /// </summary>
    public class PrintCutUICommandGenerator : UICommandGenerator
    {
        /// <summary>
        /// Ordered list of pattern to enum-name pairs; TranslateOperationString stops at the first
        /// pattern that matches. Each pattern starts as "^" plus the member name, and its trailing
        /// "_ID" or "_FROM_TO" is replaced with named capture groups of exactly four hex digits.
        /// For example, GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID becomes
        /// ^GET_PRESET_SETTING_COMMAND_CUT_FORCE_(?&lt;id&gt;[a-fA-F0-9]{4})$, so
        /// "GET_PRESET_SETTING_COMMAND_CUT_FORCE_001A" maps back to the _ID name. The value of each
        /// pair is the member name itself.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUTTER_OFFSET_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUTTER_OFFSET_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_ADJUST_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_ADJUST_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CROP_CUT_ADJUST_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CROP_CUT_ADJUST_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FEED_CALIBRATION_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FEED_CALIBRATION_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SCAN_CALIBRATION_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SCAN_CALIBRATION_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_FEED_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_FEED_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_INTERVAL_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_INTERVAL_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_OVER_CUT_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_OVER_CUT_ID}"),
            new KeyValuePair<string,string>(Regex.Replace($"^{OperationPrintCutEnum.REQ_COPY_CUTTING_PRESET_COMMAND_FROM_TO}", "_FROM_TO$", "_(?<from>[a-fA-F0-9]{4})_(?<to>[a-fA-F0-9]{4})$"), $"{OperationPrintCutEnum.REQ_COPY_CUTTING_PRESET_COMMAND_FROM_TO}"),
        };

        /// <summary>
        /// プリントカットUIコマンドを生成する。
        /// </summary>
        /// <param name="operationString">waveform命令</param>
        /// <returns>プリントカットUIコマンド</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // Translation runs before the base call, so the base generator and the switch both see
            // the enum member name. Only this method's copy of the string is replaced. The
            // JObject, however, is the caller's instance, so any captured ids are added to the
            // caller's object. When the name carries a hex suffix, argument must be non-null and
            // must not already hold a property with a captured name (id, from, to), because
            // JObject.Add throws ArgumentException on a duplicate name.
            TranslateOperationString(ref operationString, ref argument);

            // The switch below writes only cmd.data, which it passes by ref to the packet helpers.
            SocketCommand cmd = base.GenerateUICommand(operationString, argument);

            // Enum.TryParse without ignoreCase matches member names case-sensitively. A name that
            // is not an OperationPrintCutEnum member skips the switch, and the command is returned
            // as the base made it.
            if (Enum.TryParse(operationString, out OperationPrintCutEnum operationPrintCut))
            {
                // Across the cases, the first header value is 0x10 for GET, 0x08 for SET and 0x80
                // for REQ operations. The second value is 0x02, except in the test-pattern and
                // preset-setting cases, which pass 0x01. Each SET case uses the same third value
                // as the GET case of the same name; for example, cut force uses 0x408 in both.
                // Every case calls MakePacket before appending any parameter.
                switch (operationPrintCut)
                {
                    // The plain GET cases up to GET_OVER_CUT_COMMAND send only a header, with
                    // third values 0x100, 0x200, and then 0x400 to 0x40C in steps of one.
                    case OperationPrintCutEnum.GET_CUT_FLAG_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x100);
                        break;

                    case OperationPrintCutEnum.GET_MANUAL_SHEET_WIDTH_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x200);
                        break;

                    case OperationPrintCutEnum.GET_EDGE_DETECTION_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x400);
                        break;

                    case OperationPrintCutEnum.GET_PRINT_CUT_ADJUST_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x401);
                        break;

                    case OperationPrintCutEnum.GET_CROP_CUT_ADJUST_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x402);
                        break;

                    case OperationPrintCutEnum.GET_CUT_FEED_CALIBRATION_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x403);
                        break;

                    case OperationPrintCutEnum.GET_CUT_SCAN_CALIBRATION_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x404);
                        break;

                    case OperationPrintCutEnum.GET_PRE_FEED_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x405);
                        break;

                    case OperationPrintCutEnum.GET_PRIORITIZE_CUT_COMMAND_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x406);
                        break;

                    case OperationPrintCutEnum.GET_AUTO_ENV_MATCH_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x407);
                        break;

                    case OperationPrintCutEnum.GET_CUT_FORCE_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x408);
                        break;

                    case OperationPrintCutEnum.GET_CUTTER_OFFSET_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x409);
                        break;

                    case OperationPrintCutEnum.GET_CUT_SPEED_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x40A);
                        break;

                    case OperationPrintCutEnum.GET_CUT_UP_SPEED_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x40B);
                        break;

                    case OperationPrintCutEnum.GET_OVER_CUT_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x40C);
                        break;

                    // Bool settings read argument["value"]; the argument object itself must
                    // therefore be non-null here.
                    case OperationPrintCutEnum.SET_EDGE_DETECTION_COMMAND:
                        var value = JsonParser.ToObject<bool?>(argument["value"]);
                        // If ToObject gives null, nothing is written and the command keeps what
                        // the base produced.
                        if (value != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x400);
                            AddBoolParam(ref cmd.data, value.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_PRINT_CUT_ADJUST_COMMAND:
                        // The "as JObject" cast gives null when "value" is missing or is not a
                        // JSON object, for example a bare number; in that case no packet is
                        // written.
                        var value1 = argument["value"] as JObject;
                        if (value1 != null)
                        {
                            var feed = JsonParser.ToObject<uint?>(value1["feed"]);
                            var scan = JsonParser.ToObject<uint?>(value1["scan"]);
                            // Both feed and scan must be present. They are appended as two dwords,
                            // feed first, so the receiver reads them in that order.
                            if (feed != null && scan != null)
                            {
                                MakePacket(ref cmd.data, 0x08, 0x02, 0x401);
                                AddDwordParam(ref cmd.data, feed.Value);
                                AddDwordParam(ref cmd.data, scan.Value);
                            }
                        }
                        break;

                    // Same layout as the print cut adjust case above, under code 0x402.
                    case OperationPrintCutEnum.SET_CROP_CUT_ADJUST_COMMAND:
                        var value2 = argument["value"] as JObject;
                        if (value2 != null)
                        {
                            var feed = JsonParser.ToObject<uint?>(value2["feed"]);
                            var scan = JsonParser.ToObject<uint?>(value2["scan"]);
                            if (feed != null && scan != null)
                            {
                                MakePacket(ref cmd.data, 0x08, 0x02, 0x402);
                                AddDwordParam(ref cmd.data, feed.Value);
                                AddDwordParam(ref cmd.data, scan.Value);
                            }
                        }
                        break;

                    // The feed and scan calibration cases send a numerator dword followed by a
                    // denominator dword, under codes 0x403 and 0x404; a packet is written only
                    // when both values are present.
                    case OperationPrintCutEnum.SET_CUT_FEED_CALIBRATION_COMMAND:
                        var value3 = argument["value"] as JObject;
                        if (value3 != null)
                        {
                            var numerator = JsonParser.ToObject<uint?>(value3["numerator"]);
                            var denominator = JsonParser.ToObject<uint?>(value3["denominator"]);
                            if (numerator != null && denominator != null)
                            {
                                MakePacket(ref cmd.data, 0x08, 0x02, 0x403);
                                AddDwordParam(ref cmd.data, numerator.Value);
                                AddDwordParam(ref cmd.data, denominator.Value);
                            }
                        }
                        break;

                    case OperationPrintCutEnum.SET_CUT_SCAN_CALIBRATION_COMMAND:
                        var value4 = argument["value"] as JObject;
                        if (value4 != null)
                        {
                            var numerator = JsonParser.ToObject<uint?>(value4["numerator"]);
                            var denominator = JsonParser.ToObject<uint?>(value4["denominator"]);
                            if (numerator != null && denominator != null)
                            {
                                MakePacket(ref cmd.data, 0x08, 0x02, 0x404);
                                AddDwordParam(ref cmd.data, numerator.Value);
                                AddDwordParam(ref cmd.data, denominator.Value);
                            }
                        }
                        break;

                    // Pre-feed, prioritize-cut-command and auto-env-match follow the same
                    // single-bool layout as edge detection, under codes 0x405 to 0x407.
                    case OperationPrintCutEnum.SET_PRE_FEED_COMMAND:
                        var value5 = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value5 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x405);
                            AddBoolParam(ref cmd.data, value5.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_PRIORITIZE_CUT_COMMAND_COMMAND:
                        var value6 = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value6 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x406);
                            AddBoolParam(ref cmd.data, value6.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_AUTO_ENV_MATCH_COMMAND:
                        var value7 = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value7 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x407);
                            AddBoolParam(ref cmd.data, value7.Value);
                        }
                        break;

                    // Cut force, cutter offset, cut speed and cut up speed, codes 0x408 to 0x40B,
                    // read the value as ushort and append one word.
                    case OperationPrintCutEnum.SET_CUT_FORCE_COMMAND:
                        var value8 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (value8 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x408);
                            AddWordParam(ref cmd.data, value8.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_CUTTER_OFFSET_COMMAND:
                        var value9 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (value9 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x409);
                            AddWordParam(ref cmd.data, value9.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_CUT_SPEED_COMMAND:
                        var value10 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (value10 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x40A);
                            AddWordParam(ref cmd.data, value10.Value);
                        }
                        break;

                    case OperationPrintCutEnum.SET_CUT_UP_SPEED_COMMAND:
                        var value11 = JsonParser.ToObject<ushort?>(argument["value"]);
                        if (value11 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x40B);
                            AddWordParam(ref cmd.data, value11.Value);
                        }
                        break;

                    // Over cut, code 0x40C, carries a bool even though its neighbours 0x408 to
                    // 0x40B carry words.
                    case OperationPrintCutEnum.SET_OVER_CUT_COMMAND:
                        var value12 = JsonParser.ToObject<bool?>(argument["value"]);
                        if (value12 != null)
                        {
                            MakePacket(ref cmd.data, 0x08, 0x02, 0x40C);
                            AddBoolParam(ref cmd.data, value12.Value);
                        }
                        break;

                    // The four manual sheet setup cases share the header 0x80, 0x02, 0x300 and
                    // differ only in one byte parameter: 0 for START, 1 for END, 2 for RIGHT and 3
                    // for LEFT.
                    case OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_START:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x300);
                        AddByteParam(ref cmd.data, 0x00);
                        break;

                    case OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_END:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x300);
                        AddByteParam(ref cmd.data, 0x01);
                        break;

                    case OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_RIGHT:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x300);
                        AddByteParam(ref cmd.data, 0x02);
                        break;

                    case OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_LEFT:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x300);
                        AddByteParam(ref cmd.data, 0x03);
                        break;

                    case OperationPrintCutEnum.REQ_COPY_CUTTING_PRESET_COMMAND_FROM_TO:
                        // from and to arrive either as explicit JSON properties or, for a name
                        // such as REQ_COPY_CUTTING_PRESET_COMMAND_0001_0003, from the hex suffix
                        // parsed during translation (from 1, to 3). Both are required and are
                        // written as two words, from first.
                        var from = JsonParser.ToObject<ushort?>(argument["from"]);
                        var to = JsonParser.ToObject<ushort?>(argument["to"]);
                        if (from != null && to != null)
                        {
                            MakePacket(ref cmd.data, 0x80, 0x02, 0x301);
                            AddWordParam(ref cmd.data, from.Value);
                            AddWordParam(ref cmd.data, to.Value);
                        }
                        break;

                    // The GET and REQ forms of cutting time and disconnect-carriage count share
                    // codes 0x500 and 0x501; only the first header value differs (0x10 for GET,
                    // 0x80 for REQ), and neither form adds parameters.
                    case OperationPrintCutEnum.GET_CUTTING_TIME_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x500);
                        break;

                    case OperationPrintCutEnum.GET_DISCONNECT_CARRIAGE_COUNT_COMMAND:
                        MakePacket(ref cmd.data, 0x10, 0x02, 0x501);
                        break;

                    case OperationPrintCutEnum.REQ_CUTTING_TIME_COMMAND:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x500);
                        break;

                    case OperationPrintCutEnum.REQ_DISCONNECT_CARRIAGE_COUNT_COMMAND:
                        MakePacket(ref cmd.data, 0x80, 0x02, 0x501);
                        break;

                    // Every test-pattern case uses the header 0x80, 0x01, 0x305 followed by two
                    // dwords. The first is a selector from 0x1000 to 0x1006; the second is zero in
                    // every case except CHECK_CROP_PRINT_ONLY.
                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_TEST_CUT:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        // Selector 0x1000 for the test cut; the zero dword after it fills the
                        // second slot, which only the crop-print-only case uses.
                        AddDwordParam(ref cmd.data, 0x1000);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        AddDwordParam(ref cmd.data, 0x1001);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_PRINT_CUT:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        AddDwordParam(ref cmd.data, 0x1002);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_ADJUST_CROP_CUT:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        AddDwordParam(ref cmd.data, 0x1003);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_ADJUST_PRINT_CUT:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        AddDwordParam(ref cmd.data, 0x1004);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_PRINT_ONLY:
                        // This is the only test pattern that needs caller input. argument["value"]
                        // must convert to uint and becomes the second dword. Without it, no packet
                        // is written, whereas the other test-pattern cases always write one.
                        var value13 = JsonParser.ToObject<uint?>(argument["value"]);
                        if (value13 != null)
                        {
                            MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                            AddDwordParam(ref cmd.data, 0x1005);
                            AddDwordParam(ref cmd.data, value13.Value);
                        }
                        break;

                    // Selector 0x1006 follows 0x1005 above; the second dword is fixed at zero.
                    case OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT_ONLY:
                        MakePacket(ref cmd.data, 0x80, 0x01, 0x305);
                        AddDwordParam(ref cmd.data, 0x1006);
                        AddDwordParam(ref cmd.data, 0x0000);
                        break;

                    // Every preset-setting case sends the header 0x10, 0x01, 0x409, then the
                    // preset id as a word, then a selector word from 0x0200 to 0x020B. The
                    // selectors follow the same order as the entries in TranslateString.
                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_ID:
                        // The id comes from the name's hex suffix, or from an explicit "id"
                        // property when the literal _ID name is passed, since that name does not
                        // match its own pattern. A suffix of four hex digits keeps the value at
                        // most 0xFFFF = 65535, which fits ushort.
                        var id = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id.Value);
                            // The selector word comes after the id; swapping the two calls would
                            // change the byte order of the packet.
                            AddWordParam(ref cmd.data, 0x0200);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID:
                        var id1 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id1 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id1.Value);
                            AddWordParam(ref cmd.data, 0x0201);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID:
                        var id2 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id2 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id2.Value);
                            AddWordParam(ref cmd.data, 0x0202);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUTTER_OFFSET_ID:
                        var id3 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id3 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id3.Value);
                            AddWordParam(ref cmd.data, 0x0203);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID:
                        var id4 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id4 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id4.Value);
                            AddWordParam(ref cmd.data, 0x0204);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_ADJUST_ID:
                        var id5 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id5 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id5.Value);
                            AddWordParam(ref cmd.data, 0x0205);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CROP_CUT_ADJUST_ID:
                        var id6 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id6 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id6.Value);
                            AddWordParam(ref cmd.data, 0x0206);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FEED_CALIBRATION_ID:
                        var id7 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id7 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id7.Value);
                            AddWordParam(ref cmd.data, 0x0207);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SCAN_CALIBRATION_ID:
                        var id8 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id8 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id8.Value);
                            AddWordParam(ref cmd.data, 0x0208);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_FEED_ID:
                        var id9 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id9 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id9.Value);
                            AddWordParam(ref cmd.data, 0x0209);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_INTERVAL_ID:
                        var id10 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id10 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id10.Value);
                            AddWordParam(ref cmd.data, 0x020A);
                        }
                        break;

                    case OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_OVER_CUT_ID:
                        var id11 = JsonParser.ToObject<ushort?>(argument["id"]);
                        if (id11 != null)
                        {
                            MakePacket(ref cmd.data, 0x10, 0x01, 0x409);
                            AddWordParam(ref cmd.data, id11.Value);
                            AddWordParam(ref cmd.data, 0x020B);
                        }
                        break;

                    // Enum members without a case here get no packet from this class; cmd keeps
                    // whatever the base call set.
                    default:
                        break;
                }
            }

            // cmd is returned even when no packet was written, for example when a required
            // argument value was missing.
            return cmd;
        }

        /// <summary>
        /// プリントカットで使用できる命令かどうか調べる
        /// </summary>
        /// <param name="key">命令使用可否チェック対象</param>
        /// <returns>true:使用可能な命令, false:プリントカットで使えない命令</returns>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // A throwaway JObject receives any captured ids, so checking a name never changes
            // caller data. key is a value parameter, so the caller's string also stays as passed.
            JObject argument = new JObject();
            TranslateOperationString(ref key, ref argument);

            // Supported means that after translation the key names an OperationPrintCutEnum
            // member. Suffixed names such as GET_PRESET_SETTING_COMMAND_OVER_CUT_00FF qualify, and
            // so do the literal _ID and _FROM_TO names.
            if (Enum.TryParse(key, out OperationPrintCutEnum operationPrintCut))
            {
                return true;
            }

            // Anything else, including a suffix with the wrong number of hex digits, such as _01A,
            // is reported as unsupported.
            return false;
        }

        /// <summary>
        /// Rewrites key to its enum member name and adds the captured hex values to argument. When
        /// no pattern matches, both are left untouched.
        /// </summary>
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // Patterns are tried in list order.
            foreach (var keyTranslateString in TranslateString)
            {
                // The ^ and $ anchors require the whole key to match. The literal "_ID" names do
                // not match, because "ID" is not four hex digits, so they pass through unchanged.
                var match = Regex.Match(key, keyTranslateString.Key);
                if (match.Success)
                {
                    // The key is replaced only after a successful match, so TryParse later sees
                    // the member name instead of the suffixed form.
                    key = keyTranslateString.Value;
                    // Group 0 is the whole match, so the loop starts at 1. Every group in these
                    // patterns is named (id, or from and to), so each index maps to one property
                    // name.
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        // The digits are parsed as hexadecimal, so "001A" is stored as 26 and
                        // "0100" as 256, under the group's name as a JSON integer. argument must
                        // be non-null, and Add throws ArgumentException if the property already
                        // exists.
                        argument.Add(match.Groups[i].Name, uint.Parse(match.Groups[i].Value, NumberStyles.HexNumber));
                    }

                    // Stopping at the first match keeps a later pattern from being tested against
                    // the rewritten key.
                    break;
                }
            }
        }

    }
}

/*
 * Turns a received UI command (type byte, function code, role and argument bytes) into the JSON
 * object the base interpreter starts, adding print-cut operation names and decoded values. The
 * override lets the base build the object first and returns early if the base gives null.
 * Otherwise it trims the trailing bytes that belong to a return value or a required parameter
 * value, then passes the trimmed payload to one of two private interpreters chosen by function
 * code. Both interpreters can set an operation name for GET and REQ commands; the print-cut one
 * also handles SET. For return values and end notifications, both add decoded parameters to the
 * same object, which is passed by reference. Payload length is checked per role, so a payload of
 * an unexpected length adds nothing for that role.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// プリントカットのUIコマンドインタープリタクラス
    /// </summary>
    public class PrintCutUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrintCutUICommandInterpreter() : base()
        {
        }

        #region メソッド：UIコマンド解釈

        /*******************************************************
         * メソッド：UIコマンド解釈
         *******************************************************/
        protected override JObject InterpreterUICommand(byte type
                                                      , byte func
                                                      , ushort role
                                                      , byte[] argument
                                                      , DateTimeOffset arrivalTime)
        {
            // The base interpreter builds the JSON object; a null result skips all print-cut
            // decoding and is handed back unchanged.
            JObject value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (value == null)
            {
                // Returning here also keeps the size arithmetic and array copy below from running
                // for commands the base did not turn into an object.
                return value;
            }

            // size becomes the payload length once trailing bytes are removed. A return value
            // carries 4 trailing bytes and a command with the require-param-value bit carries 2.
            // For example, a 12-byte return-value argument leaves size 8. The return-value test
            // uses equality and comes first, so it wins over the bit test.
            int size = argument.Length;
            if (type == UICommandConsts.cUI_COMMAND_RETURN_VALUE)
            {
                size -= 4;
            }
            else if (0 != (type & UICommandConsts.cUI_COMMAND_REQUIRE_PARAM_VALUE))
            {
                size -= 2;
            }
            // param holds only the leading size bytes. The interpreters get it together with size,
            // so every offset they read counts from the start of the payload and never reaches the
            // trimmed bytes.
            byte[] param = new byte[size];
            Array.Copy(argument, 0, param, 0, size);

            // Only the common and print-cut function codes are decoded; any other code returns the
            // base object as it is.
            switch (func)
            {
                case UICommandConsts.cFUNCTION_CODE_COMMON:	// 共通
                    // UIコマンド共通解釈
                    this.InterpreterCommonUICommand(ref value, type, role, param, arrivalTime, size);
                    // Each interpreter receives value by reference and may both set its operation
                    // and add parameters during one call.
                    break;
                case UICommandConsts.cFUNCTION_CODE_PRINT_CUT:	// プリントカット
                    // UIコマンドプリントカット解釈
                    this.InterpreterPrintCutUICommand(ref value, type, role, param, arrivalTime, size);
                    break;
            }
            return value;
        }
        #endregion

        #region メソッド：UIコマンド共通解釈

        /*******************************************************
         * メソッド：UIコマンド共通解釈
         *******************************************************/
        private void InterpreterCommonUICommand(ref JObject value
                                              , byte type
                                              , ushort role
                                              , byte[] argument
                                              , DateTimeOffset arrivalTime
                                              , int size)
        {
            // Decodes common-function commands that concern print-cut presets. A GET for
            // correction info or a REQ for a test pattern sets the operation name. A return value
            // or end notification for correction info adds the preset value, keyed by preset
            // number, under the preset kind. The null check keeps SetOperation and AddParams from
            // receiving a null object.
            if (value == null)
            {
                return;
            }

            // GET and REQ are tested in an else-if chain, so a type with both bits set is decoded
            // only as a GET.
            if (0 != (type & UICommandConsts.cUI_COMMAND_GET))
            {
                // The payload starts with two words, so fewer than 4 bytes are ignored. paramOne
                // is the number placed in the operation name and paramTwo selects which preset
                // kind is meant.
                if ((role == UICommandConsts.cSOCKET_ROLE_REQ_CORRECT_INFO) && (4 <= size))
                {
                    ushort paramOne = UICommandInterpreter.GetWordParam(argument, 0);
                    ushort paramTwo = UICommandInterpreter.GetWordParam(argument, 2);

                    // Each case takes an enum name ending in _ID and replaces that suffix with
                    // paramOne as four upper-case hex digits. For paramOne 10,
                    // GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID becomes
                    // GET_PRESET_SETTING_COMMAND_CUT_FORCE_000A. The $ anchor limits the
                    // replacement to the final _ID. A paramTwo outside the listed constants leaves
                    // the operation unset.
                    switch (paramTwo)
                    {
                        case UICommandConsts.cPET_EDGE_DETECTION:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUT_FORCE:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUT_SPEED:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUTTER_OFFSET:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUTTER_OFFSET_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUT_UP_SPEED:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_PRINT_CUT_ADJUST:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_ADJUST_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CROP_CUT_ADJUST:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CROP_CUT_ADJUST_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUT_FEED_CALIBRATION:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_FEED_CALIBRATION_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_CUT_SCAN_CALIBRATION:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_CUT_SCAN_CALIBRATION_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_PRINT_CUT_DRYING_FEED:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_FEED_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_PRINT_CUT_DRYING_INTERVAL:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_INTERVAL_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                        case UICommandConsts.cPET_OVER_CUT:
                            UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.GET_PRESET_SETTING_COMMAND_OVER_CUT_ID.ToString(), "_ID$", $"_{paramOne:X4}"));
                            break;
                    }
                }
            }
            else if (0 != (type & UICommandConsts.cUI_COMMAND_REQ))
            {
                // A test-pattern request needs at least 8 payload bytes, though only the first
                // dword is read. That dword picks the pattern, and a value outside the listed
                // constants sets no operation.
                if ((role == UICommandConsts.cROLE_REQUEST_TEST_PATTERN) && (8 <= size))
                {
                    // GetDwordParam reads from offset 0 of the trimmed payload, since param starts
                    // where the argument does.
                    uint param = GetDwordParam(argument, 0);

                    switch (param)
                    {
                        case UICommandConsts.cTEST_PATTERN_TEST_CUT:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_TEST_CUT.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_CHECK_CROP_CUT:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_CHECK_PRINT_CUT:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_PRINT_CUT.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_ADJUST_CROP_CUT:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_ADJUST_CROP_CUT.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_ADJUST_PRINT_CUT:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_ADJUST_PRINT_CUT.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_CHECK_CROP_PRINT_ONLY:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_PRINT_ONLY.ToString());
                            break;
                        case UICommandConsts.cTEST_PATTERN_CHECK_CROP_CUT_ONLY:
                            UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT_ONLY.ToString());
                            break;
                    }
                }
            }

            // This block is separate from the GET/REQ chain, so one call can set an operation and
            // also add parameters when the type passes both tests. Return values are matched by
            // equality and end notifications by bit.
            if ((type == UICommandConsts.cUI_COMMAND_RETURN_VALUE) ||
                (0 != (type & UICommandConsts.cUI_COMMAND_END_NOTIFY)))
            {
                // The same two leading words as in the GET branch. paramOne becomes the JSON key,
                // written in decimal: 10 gives "10", unlike the hex 000A used in operation names.
                // paramTwo picks which preset parameter receives the value that starts at offset
                // 4.
                if ((role == UICommandConsts.cSOCKET_ROLE_REQ_CORRECT_INFO) && (4 <= size))
                {
                    ushort paramOne = UICommandInterpreter.GetWordParam(argument, 0);
                    ushort paramTwo = UICommandInterpreter.GetWordParam(argument, 2);

                    switch (paramTwo)
                    {
                        case UICommandConsts.cPET_EDGE_DETECTION: //エッジ検出
                            // Edge-detection presets are one byte at offset 4. Cut force, cut
                            // speed, cutter offset and cut-up speed below read a word at the same
                            // offset.
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_EDGE_DETECTION.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetByteParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_CUT_FORCE:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CUT_FORCE.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetWordParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_CUT_SPEED:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CUT_SPEED.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetWordParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_CUTTER_OFFSET:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CUTTER_OFFSET.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetWordParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_CUT_UP_SPEED:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CUT_UP_SPEED.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetWordParam(argument, 4) }
                                });
                            break;
                        // Print-cut adjustment carries two dwords, feed at offset 4 and scan at
                        // offset 8, and adds one entry under each parameter name. Each is cast to
                        // int, so a value with the top bit set comes out negative; for example,
                        // 0xFFFFFFFF becomes -1.
                        case UICommandConsts.cPET_PRINT_CUT_ADJUST:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_PRINT_CUT_ADJUST_FEED.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 4) }
                                });
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_PRINT_CUT_ADJUST_SCAN.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 8) }
                                });
                            break;
                        // Crop-cut adjustment uses the same two-dword layout and signed cast as
                        // print-cut adjustment.
                        case UICommandConsts.cPET_CROP_CUT_ADJUST: //クロップカット調整
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CROP_CUT_ADJUST_FEED.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 4) }
                                });
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_CROP_CUT_ADJUST_SCAN.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 8) }
                                });
                            break;
                        case UICommandConsts.cPET_CUT_FEED_CALIBRATION:
                            // Calibration needs 12 bytes: the two leading words, then a measured
                            // dword at offset 4 and a base-pulse dword at offset 8. A shorter
                            // payload adds nothing.
                            if (12 <= size)
                            {
                                uint measured = UICommandInterpreter.GetDwordParam(argument, 4);
                                uint basePulse = UICommandInterpreter.GetDwordParam(argument, 8);

                                // The uint subtraction wraps, and the int cast turns it back into
                                // a signed difference. That difference is divided by basePulse and
                                // then scaled by 10000, giving parts per ten thousand. Measured
                                // 10010 with base 10000 gives about 10, and measured 9990 gives
                                // about -10.
                                UICommandInterpreter.AddParams(ref value
                                    , ParameterPrintCutEnum.PRESET_SETTING_CUT_FEED_CALIBRATION.ToString()
                                    , new JObject
                                    {
                                        { paramOne.ToString(), (double)(int)(measured - basePulse) / basePulse * 10000 }
                                    });
                            }
                            break;
                        // Scan calibration reads and scales its measured and base pair exactly as
                        // feed calibration does.
                        case UICommandConsts.cPET_CUT_SCAN_CALIBRATION:
                            if (12 <= size)
                            {
                                uint measured = UICommandInterpreter.GetDwordParam(argument, 4);
                                uint basePulse = UICommandInterpreter.GetDwordParam(argument, 8);

                                UICommandInterpreter.AddParams(ref value
                                    , ParameterPrintCutEnum.PRESET_SETTING_CUT_SCAN_CALIBRATION.ToString()
                                    , new JObject
                                    {
                                        { paramOne.ToString(), (double)(int)(measured - basePulse) / basePulse * 10000 }
                                    });
                            }
                            break;
                        // Drying feed is one byte, drying interval a full unsigned dword, and over
                        // cut one byte, all starting at offset 4.
                        case UICommandConsts.cPET_PRINT_CUT_DRYING_FEED:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_PRINT_CUT_DRYING_FEED.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetByteParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_PRINT_CUT_DRYING_INTERVAL:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_PRINT_CUT_DRYING_INTERVAL.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetDwordParam(argument, 4) }
                                });
                            break;
                        case UICommandConsts.cPET_OVER_CUT:
                            UICommandInterpreter.AddParams(ref value
                                , ParameterPrintCutEnum.PRESET_SETTING_OVER_CUT.ToString()
                                , new JObject
                                {
                                    { paramOne.ToString(), UICommandInterpreter.GetByteParam(argument, 4) }
                                });
                            break;
                    }
                }
            }
        }

        #endregion

        #region メソッド：UIコマンドプリントカット解釈

        /*******************************************************
         * メソッド：UIコマンドプリントカット解釈
         *******************************************************/
        private void InterpreterPrintCutUICommand(ref JObject value
                                                , byte type
                                                , ushort role
                                                , byte[] argument
                                                , DateTimeOffset arrivalTime
                                                , int size)
        {
            // Decodes print-cut function commands. GET, REQ and SET commands map the role to an
            // operation name, and return values or end notifications for a role add its decoded
            // value. Unlike the common interpreter, payloads here start at offset 0 with no preset
            // words in front, and most roles require an exact payload length.
            if (value == null)
            {
                return;
            }

            // GET, REQ and SET are tested in this order with else-if, so only the first matching
            // bit names the operation. A role not listed under that bit leaves the operation
            // unset.
            if (0 != (type & UICommandConsts.cUI_COMMAND_GET))
            {
                switch (role)
                {
                    case UICommandConsts.cROLE_CUT_FLAG:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_FLAG_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_MANUAL_SHEET_WIDTH:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_MANUAL_SHEET_WIDTH_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_EDGE_DETECTION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_EDGE_DETECTION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRINT_CUT_ADJUST:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_PRINT_CUT_ADJUST_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CROP_CUT_ADJUST:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CROP_CUT_ADJUST_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_FEED_CALIBRATION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_FEED_CALIBRATION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_SCAN_CALIBRATION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_SCAN_CALIBRATION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRE_FEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_PRE_FEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRIORITIZE_CUT_COMMAND:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_PRIORITIZE_CUT_COMMAND_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_AUTO_ENV_MATCH:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_AUTO_ENV_MATCH_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_FORCE:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_FORCE_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUTTER_OFFSET:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUTTER_OFFSET_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_SPEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_SPEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_UP_SPEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUT_UP_SPEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_OVER_CUT:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_OVER_CUT_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUTTING_TIME:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_CUTTING_TIME_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_DISCONNECT_CARRIAGE_COUNT:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.GET_DISCONNECT_CARRIAGE_COUNT_COMMAND.ToString());
                        break;
                }
            }
            else if (0 != (type & UICommandConsts.cUI_COMMAND_REQ))
            {
                switch (role)
                {
                    case UICommandConsts.cROLE_REQ_MANUAL_SHEET_SETUP:
                        // Manual sheet setup takes exactly one byte naming the step. Any other
                        // length, or a byte outside the four listed constants, sets no operation.
                        if (1 != size) break;
                        switch (UICommandInterpreter.GetByteParam(argument, 0))
                        {
                            case UICommandConsts.cREQ_ARG_MANUAL_SHEET_SETUP_START:
                                UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_START.ToString());
                                break;
                            case UICommandConsts.cREQ_ARG_MANUAL_SHEET_SETUP_END:
                                UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_END.ToString());
                                break;
                            case UICommandConsts.cREQ_ARG_MANUAL_SHEET_SETUP_RIGHT:
                                UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_RIGHT.ToString());
                                break;
                            case UICommandConsts.cREQ_ARG_MANUAL_SHEET_SETUP_LEFT:
                                UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_MANUAL_SHEET_SETUP_COMMAND_LEFT.ToString());
                                break;
                        }
                        break;
                    case UICommandConsts.cROLE_REQ_COPY_CUTTING_PRESET:
                        // Copying a preset needs two words, source then destination. The _FROM_TO
                        // suffix is replaced with both as four hex digits, so from 1 and to 3 give
                        // REQ_COPY_CUTTING_PRESET_COMMAND_0001_0003.
                        if (4 > size) break;
                        ushort from = UICommandInterpreter.GetWordParam(argument, 0);
                        ushort to = UICommandInterpreter.GetWordParam(argument, 2);
                        UICommandInterpreter.SetOperation(ref value, Regex.Replace(OperationPrintCutEnum.REQ_COPY_CUTTING_PRESET_COMMAND_FROM_TO.ToString(), "_FROM_TO$", $"_{from:X4}_{to:X4}"));
                        break;
                    // Cutting-time and disconnect-count requests are named from the role alone,
                    // with no check on payload length.
                    case UICommandConsts.cROLE_REQ_CUTTING_TIME:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_CUTTING_TIME_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_REQ_DISCONNECT_CARRIAGE_COUNT:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.REQ_DISCONNECT_CARRIAGE_COUNT_COMMAND.ToString());
                        break;
                }
            }
            else if (0 != (type & UICommandConsts.cUI_COMMAND_SET))
            {
                // SET commands only name the operation here; the value being set is not decoded in
                // this branch.
                switch (role)
                {
                    case UICommandConsts.cROLE_EDGE_DETECTION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_EDGE_DETECTION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRINT_CUT_ADJUST:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_PRINT_CUT_ADJUST_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CROP_CUT_ADJUST:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CROP_CUT_ADJUST_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_FEED_CALIBRATION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUT_FEED_CALIBRATION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_SCAN_CALIBRATION:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUT_SCAN_CALIBRATION_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRE_FEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_PRE_FEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_PRIORITIZE_CUT_COMMAND:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_PRIORITIZE_CUT_COMMAND_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_AUTO_ENV_MATCH:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_AUTO_ENV_MATCH_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_FORCE:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUT_FORCE_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUTTER_OFFSET:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUTTER_OFFSET_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_SPEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUT_SPEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_CUT_UP_SPEED:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_CUT_UP_SPEED_COMMAND.ToString());
                        break;
                    case UICommandConsts.cROLE_OVER_CUT:
                        UICommandInterpreter.SetOperation(ref value, OperationPrintCutEnum.SET_OVER_CUT_COMMAND.ToString());
                        break;
                }
            }

            // As in the common interpreter, this block runs regardless of the GET/REQ/SET chain.
            // Each role checks for its exact payload length and adds nothing when the length
            // differs; for example, a 3-byte cut-force payload is ignored.
            if ((type == UICommandConsts.cUI_COMMAND_RETURN_VALUE) ||
                (0 != (type & UICommandConsts.cUI_COMMAND_END_NOTIFY)))
            {
                switch (role)
                {
                    // The empty role and the cut-flag role share one decoding. The dword is a set
                    // of flags, and B_CUTTING is true exactly when the cutting bit is set in it.
                    case UICommandConsts.cROLE_NONE:
                    case UICommandConsts.cROLE_CUT_FLAG:
                        if (4 != size) break;
                        // A 4-byte payload is required, so a cut-flag reply of any other length
                        // adds no B_CUTTING entry.
                        uint resultCutFlag = UICommandInterpreter.GetDwordParam(argument, 0);
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.B_CUTTING.ToString(), ((resultCutFlag & UICommandConsts.cRRR_CUT_FLAG_B_CUTTING) != 0));
                        break;
                    // Manual sheet width is added as an unsigned dword, unlike the adjustment
                    // values below, which are cast to int.
                    case UICommandConsts.cROLE_MANUAL_SHEET_WIDTH:
                        if (4 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.MANUAL_SHEET_WIDTH.ToString(), UICommandInterpreter.GetDwordParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_EDGE_DETECTION:
                        if (1 != size) break;
                        // GetBoolParam reads the single byte at offset 0; EDGE_DETECTION is added
                        // only for a 1-byte payload.
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.EDGE_DETECTION.ToString(), UICommandInterpreter.GetBoolParam(argument, 0));
                        break;
                    // Adjustment replies are two dwords, feed at offset 0 and scan at offset 4,
                    // and each adds one entry. Casting to int makes values with the top bit set
                    // read as negative.
                    case UICommandConsts.cROLE_PRINT_CUT_ADJUST:
                        if (8 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.PRINT_CUT_ADJUST_FEED.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 0));
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.PRINT_CUT_ADJUST_SCAN.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 4));
                        break;
                    case UICommandConsts.cROLE_CROP_CUT_ADJUST:
                        if (8 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CROP_CUT_ADJUST_FEED.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 0));
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CROP_CUT_ADJUST_SCAN.ToString(), (int)UICommandInterpreter.GetDwordParam(argument, 4));
                        break;
                    // The wrapped uint difference is cast to int, multiplied by 10000.0 and then
                    // divided by the base pulse, giving parts per ten thousand. Measured 10020
                    // with base 10000 gives 20.0.
                    case UICommandConsts.cROLE_CUT_FEED_CALIBRATION:
                        if (8 != size) break;
                        uint measuredF = UICommandInterpreter.GetDwordParam(argument, 0);
                        uint basePulseF = UICommandInterpreter.GetDwordParam(argument, 4);
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUT_FEED_CALIBRATION.ToString(), ((int)(measuredF - basePulseF) * 10000.0 / basePulseF));
                        break;
                    // Here measuredS is cast to int before the uint base is subtracted, so C#
                    // evaluates the subtraction as long. For measured values below 2^31 this gives
                    // the same signed difference and result as the feed formula; 9980 with base
                    // 10000 gives -20.0.
                    case UICommandConsts.cROLE_CUT_SCAN_CALIBRATION:
                        if (8 != size) break;
                        uint measuredS = UICommandInterpreter.GetDwordParam(argument, 0);
                        uint basePulseS = UICommandInterpreter.GetDwordParam(argument, 4);
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUT_SCAN_CALIBRATION.ToString(), (((int)measuredS - basePulseS) * 10000.0 / basePulseS));
                        break;
                    // PRE_FEED, PRIORITIZE_CUT_COMMAND, AUTO_ENV_MATCH and, further down, OVER_CUT
                    // are each one byte read as a bool.
                    case UICommandConsts.cROLE_PRE_FEED:
                        if (1 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.PRE_FEED.ToString(), UICommandInterpreter.GetBoolParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_PRIORITIZE_CUT_COMMAND:
                        if (1 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.PRIORITIZE_CUT_COMMAND.ToString(), UICommandInterpreter.GetBoolParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_AUTO_ENV_MATCH:
                        if (1 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.AUTO_ENV_MATCH.ToString(), UICommandInterpreter.GetBoolParam(argument, 0));
                        break;
                    // Cut force, cutter offset, cut speed and cut-up speed are unsigned words that
                    // need a payload of exactly 2 bytes.
                    case UICommandConsts.cROLE_CUT_FORCE:
                        if (2 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUT_FORCE.ToString(), UICommandInterpreter.GetWordParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_CUTTER_OFFSET:
                        if (2 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUTTER_OFFSET.ToString(), UICommandInterpreter.GetWordParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_CUT_SPEED:
                        if (2 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUT_SPEED.ToString(), UICommandInterpreter.GetWordParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_CUT_UP_SPEED:
                        if (2 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUT_UP_SPEED.ToString(), UICommandInterpreter.GetWordParam(argument, 0));
                        break;
                    case UICommandConsts.cROLE_OVER_CUT:
                        if (1 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.OVER_CUT.ToString(), UICommandInterpreter.GetBoolParam(argument, 0));
                        break;
                    // Cutting time is a 4-byte unsigned dword, added without a signed cast.
                    case UICommandConsts.cROLE_CUTTING_TIME:
                        if (4 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.CUTTING_TIME.ToString(), UICommandInterpreter.GetDwordParam(argument, 0));
                        break;
                    // The disconnect carriage count is a 2-byte unsigned word read from offset 0.
                    case UICommandConsts.cROLE_DISCONNECT_CARRIAGE_COUNT:
                        if (2 != size) break;
                        UICommandInterpreter.AddParams(ref value, ParameterPrintCutEnum.DISCONNECT_CARRIAGE_COUNT.ToString(), UICommandInterpreter.GetWordParam(argument, 0));
                        break;
                }
            }
        }

        #endregion
    }
}

/*
 * Turns a raw UI command into a JSON object for a cutting-only machine: the base interpreter
 * builds the object first, then this class adds an operation name and decoded parameter values.
 * The override trims trailing bytes from the argument according to the direction byte. It passes
 * the trimmed copy to one of two static helpers chosen by the function byte: 0x01 for preset and
 * test-pattern commands, 0x02 for cutting settings. Both helpers read bits of the type byte to
 * pick get, request or set operation names. They decode parameters only for requests and responses
 * whose length fits the role, and they share the JObject through ref.
 */
using Newtonsoft.Json.Linq;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// 切削専用機用UIコマンド解釈
    /// </summary>
    public class CutOnlyUICommandInterpreter : UICommandInterpreter
    {
        #region -メソッド

        #region -コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CutOnlyUICommandInterpreter() : base()
        {
        }

        # endregion

        /// <summary>
        /// UIコマンド解釈
        /// </summary>
        /// <param name="type">インタフェイス方向</param>
        /// <param name="func">機能</param>
        /// <param name="role">役割</param>
        /// <param name="argument">引数</param>
        /// <param name="arrivalTime">コマンド受信時刻</param>
        /// <returns>引数の文字列</returns>
        protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // The base call yields the JObject to enrich. A null result stops interpretation, so
            // neither helper runs and the caller gets null.
            var value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (null == value) return null;

            var size = argument.Length;
            // size counts only the parameter bytes: a request (type 0x00) drops the last four
            // bytes and a response or error (bit 0x20) drops the last two, while any other type
            // keeps the full length. Example: a 10-byte request argument leaves size 6; a 4-byte
            // response leaves 2.
            if (type == 0x00) // Request
            {
                size -= 4;
            }
            else if ((type & 0x20) != 0) // Response/Error
            {
                size -= 2;
            }

            // Copies the leading size bytes so the helpers see only parameter bytes and their size
            // checks compare against the trimmed length.
            var param = new byte[size];
            Array.Copy(argument, 0, param, 0, size);

            // Function bytes other than 0x01 and 0x02 leave the base result unchanged.
            if (func == 0x01)
            {
                InterpreterCommonUICommand(ref value, type, role, param, arrivalTime, size);
            }
            else if (func == 0x02)
            {
                // Roles 0x402 to 0x40F and 0x500 are decoded by this helper.
                InterpreterCutOnlyUICommand(ref value, type, role, param, arrivalTime, size);
            }

            // The same object is returned, extended in place by whichever helper ran.
            return value;
        }

        /// <summary>
        /// 共通機能UIコマンド解釈
        /// </summary>
        /// <param name="value">引数のJSON文字列</param>
        /// <param name="type">インタフェイス方向</param>
        /// <param name="role">役割</param>
        /// <param name="argument">引数</param>
        /// <param name="arrivalTime">受信時刻</param>
        /// <param name="size">引数のサイス</param>
        private static void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (null == value) return;

            //////////////////////////////////////////////////////////////

            if (((type & 0x10) != 0) && (role == 0x409) && (4 <= size))
            {
                // With bit 0x10 set and role 0x409, the first word is a condition number and the
                // second a mode that selects which preset setting is being read.
                var cond = GetWordParam(argument, 0x0000);
                var mode = GetWordParam(argument, 0x0002);
                switch (mode)
                {
                    // The name's trailing _ID is replaced by the condition in four upper-case hex
                    // digits. For condition 3 and mode 0x0101 the operation becomes
                    // GET_PRESET_SETTING_COMMAND_CUT_FORCE_0003, and modes not listed set no
                    // operation.
                    case 0x0101: SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID.ToString(), "_ID$", $"_{cond:X4}")); break;
                    case 0x0102: SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID.ToString(), "_ID$", $"_{cond:X4}")); break;
                    case 0x0103: SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_OFFSET_ID.ToString(), "_ID$", $"_{cond:X4}")); break;
                    case 0x0104: SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID.ToString(), "_ID$", $"_{cond:X4}")); break;
                    case 0x010B: SetOperation(ref value, System.Text.RegularExpressions.Regex.Replace(OperationCutOnlyEnum.GET_PRESET_SETTING_COMMAND_CUT_QUALITY_ID.ToString(), "_ID$", $"_{cond:X4}")); break;
                }
            }

            //////////////////////////////////////////////////////////////

            if (((type & 0x80) != 0) && (role == 0x305) && (8 <= size))
            {
                // With bit 0x80 set and role 0x305, the first dword picks a test pattern from
                // 0x2000 to 0x2005; at least eight parameter bytes are needed.
                var test = GetDwordParam(argument, 0x0000);
                switch (test)
                {
                    case 0x2000: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CROSSSQUARECIRCLE.ToString()); break;
                    case 0x2001: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CIRCLESQUARE.ToString()); break;
                    case 0x2002: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_CROPTOOLADJUST.ToString()); break;
                    case 0x2003: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA1.ToString()); break;
                    case 0x2004: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SERVICE_CALIB_DATA2.ToString()); break;
                    case 0x2005: SetOperation(ref value, OperationCutOnlyEnum.REQ_TEST_PATTERN_COMMAND_TESTCUT_SELF_CUT.ToString()); break;
                }
            }

            //////////////////////////////////////////////////////////////

            if ((type == 0x00) || ((type & 0x40) != 0)) // Request/Response
            {
                // Requests and responses for role 0x409 carry the preset value as a word at offset
                // 4, after the condition and mode.
                if ((role == 0x409) && (4 <= size))
                {
                    var cond = GetWordParam(argument, 0x0000);
                    var mode = GetWordParam(argument, 0x0002);
                    switch (mode)
                    {
                        // The value is stored as a one-entry object keyed by the condition as
                        // decimal text. Condition 3 gives the key "3", unlike the hex suffix in
                        // the operation name. The method returns once a listed mode is handled.
                        case 0x0101: AddParams(ref value, ParameterCutOnlyEnum.PRESET_SETTING_CUT_FORCE.ToString(), new JObject() { { cond.ToString(), GetWordParam(argument, 0x0004) } }); return;
                        case 0x0102: AddParams(ref value, ParameterCutOnlyEnum.PRESET_SETTING_CUT_SPEED.ToString(), new JObject() { { cond.ToString(), GetWordParam(argument, 0x0004) } }); return;
                        case 0x0103: AddParams(ref value, ParameterCutOnlyEnum.PRESET_SETTING_CUT_OFFSET.ToString(), new JObject() { { cond.ToString(), GetWordParam(argument, 0x0004) } }); return;
                        case 0x0104: AddParams(ref value, ParameterCutOnlyEnum.PRESET_SETTING_CUT_UP_SPEED.ToString(), new JObject() { { cond.ToString(), GetWordParam(argument, 0x0004) } }); return;
                        case 0x010B: AddParams(ref value, ParameterCutOnlyEnum.PRESET_SETTING_CUT_QUALITY.ToString(), new JObject() { { cond.ToString(), GetWordParam(argument, 0x0004) } }); return;
                    }
                }
            }
        }

        /// <summary>
        /// 切削専用機能UIコマンド解釈
        /// </summary>
        /// <param name="value">引数のJSON文字列</param>
        /// <param name="type">インタフェイス方向</param>
        /// <param name="role">役割</param>
        /// <param name="argument">引数</param>
        /// <param name="arrivalTime">受信時刻</param>
        /// <param name="size">引数のサイス</param>
        private static void InterpreterCutOnlyUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (null == value) return;

            //////////////////////////////////////////////////////////////

            if ((type & 0x10) != 0)
            {
                // When bit 0x10 is set, the role alone selects a GET_ operation; roles not listed
                // set none.
                switch (role)
                {
                    case 0x402: SetOperation(ref value, OperationCutOnlyEnum.GET_CROP_CUT_ADJUST_COMMAND.ToString()); break;
                    case 0x403: SetOperation(ref value, OperationCutOnlyEnum.GET_CUT_FEED_CALIBRATION_COMMAND.ToString()); break;
                    case 0x404: SetOperation(ref value, OperationCutOnlyEnum.GET_CUT_SCAN_CALIBRATION_COMMAND.ToString()); break;
                    case 0x405: SetOperation(ref value, OperationCutOnlyEnum.GET_PREFEED_COMMAND.ToString()); break;
                    case 0x406: SetOperation(ref value, OperationCutOnlyEnum.GET_PRIORITIZE_CUT_COMMAND_COMMAND.ToString()); break;
                    case 0x408: SetOperation(ref value, OperationCutOnlyEnum.GET_CUT_FORCE_COMMAND.ToString()); break;
                    case 0x409: SetOperation(ref value, OperationCutOnlyEnum.GET_CUTTER_OFFSET_COMMAND.ToString()); break;
                    case 0x40A: SetOperation(ref value, OperationCutOnlyEnum.GET_CUT_SPEED_COMMAND.ToString()); break;
                    case 0x40B: SetOperation(ref value, OperationCutOnlyEnum.GET_CUT_UP_SPEED_COMMAND.ToString()); break;
                    case 0x40C: SetOperation(ref value, OperationCutOnlyEnum.GET_OVERCUT_COMMAND.ToString()); break;
                    case 0x40D: SetOperation(ref value, OperationCutOnlyEnum.GET_SMOOTHING_COMMAND.ToString()); break;
                    case 0x40E: SetOperation(ref value, OperationCutOnlyEnum.GET_OVERLAP_COMMAND.ToString()); break;
                    case 0x40F: SetOperation(ref value, OperationCutOnlyEnum.GET_PERFORATE_COMMAND.ToString()); break;
                    case 0x500: SetOperation(ref value, OperationCutOnlyEnum.GET_CUTTING_TIME_COMMAND.ToString()); break;
                }
            }
            else if ((type & 0x80) != 0)
            {
                // This branch is reached only when bit 0x10 is clear, and it maps only role 0x500,
                // the cutting time.
                switch (role)
                {
                    case 0x500: SetOperation(ref value, OperationCutOnlyEnum.REQ_CUTTING_TIME_COMMAND.ToString()); break;
                }
            }

            //////////////////////////////////////////////////////////////

            if ((type & 0x08) != 0)
            {
                // Bit 0x08 is tested independently of the branches above. A type with both 0x10
                // and 0x08 therefore reaches both SetOperation calls, in that order.
                switch (role)
                {
                    case 0x402: SetOperation(ref value, OperationCutOnlyEnum.SET_CROP_CUT_ADJUST_COMMAND.ToString()); break;
                    case 0x403: SetOperation(ref value, OperationCutOnlyEnum.SET_CUT_FEED_CALIBRATION_COMMAND.ToString()); break;
                    case 0x404: SetOperation(ref value, OperationCutOnlyEnum.SET_CUT_SCAN_CALIBRATION_COMMAND.ToString()); break;
                    case 0x405: SetOperation(ref value, OperationCutOnlyEnum.SET_PREFEED_COMMAND.ToString()); break;
                    case 0x406: SetOperation(ref value, OperationCutOnlyEnum.SET_PRIORITIZE_CUT_COMMAND_COMMAND.ToString()); break;
                    case 0x408: SetOperation(ref value, OperationCutOnlyEnum.SET_CUT_FORCE_COMMAND.ToString()); break;
                    case 0x409: SetOperation(ref value, OperationCutOnlyEnum.SET_CUTTER_OFFSET_COMMAND.ToString()); break;
                    case 0x40A: SetOperation(ref value, OperationCutOnlyEnum.SET_CUT_SPEED_COMMAND.ToString()); break;
                    case 0x40B: SetOperation(ref value, OperationCutOnlyEnum.SET_CUT_UP_SPEED_COMMAND.ToString()); break;
                    case 0x40C: SetOperation(ref value, OperationCutOnlyEnum.SET_OVERCUT_COMMAND.ToString()); break;
                    case 0x40D: SetOperation(ref value, OperationCutOnlyEnum.SET_SMOOTHING_COMMAND.ToString()); break;
                    case 0x40E: SetOperation(ref value, OperationCutOnlyEnum.SET_OVERLAP_COMMAND.ToString()); break;
                    case 0x40F: SetOperation(ref value, OperationCutOnlyEnum.SET_PERFORATE_COMMAND.ToString()); break;
                }
            }

            //////////////////////////////////////////////////////////////

            if ((type == 0x00) || ((type & 0x40) != 0)) // Request/Response
            {
                // Each role requires an exact parameter size. A mismatch returns without adding
                // any parameter, leaving only whatever operation was set above.
                switch (role)
                {
                    // Two dwords: the feed adjustment at offset 0 and the scan adjustment at
                    // offset 4.
                    case 0x402: if (8 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CROP_CUT_ADJUST_FEED.ToString(), GetDwordParam(argument, 0x0000)); AddParams(ref value, ParameterCutOnlyEnum.CROP_CUT_ADJUST_SCAN.ToString(), GetDwordParam(argument, 0x0004)); break;
                    // The calibration is the difference between the two dwords relative to the
                    // second, scaled by 10000. Example: 1005 and 1000 give 5 / 1000 * 10000 = 50.
                    // Example: 995 and 1000 give -50, the int cast keeping the difference signed
                    // before the double division. A second value of zero gives infinity or NaN
                    // rather than an exception.
                    case 0x403: if (8 != size) return; var feed1 = GetDwordParam(argument, 0x0000); var feed2 = GetDwordParam(argument, 0x0004); AddParams(ref value, ParameterCutOnlyEnum.CUT_FEED_CALIBRATION.ToString(), (double)(int)(feed1 - feed2) / feed2 * 10000.0); break;
                    // Same formula as the feed calibration, applied to the scan pair.
                    case 0x404: if (8 != size) return; var scan1 = GetDwordParam(argument, 0x0000); var scan2 = GetDwordParam(argument, 0x0004); AddParams(ref value, ParameterCutOnlyEnum.CUT_SCAN_CALIBRATION.ToString(), (double)(int)(scan1 - scan2) / scan2 * 10000.0); break;
                    // Boolean settings occupy exactly one byte: pre-feed here, and likewise the
                    // prioritize flag, overcut, smoothing and perforate below.
                    case 0x405: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.PRE_FEED.ToString(), GetBoolParam(argument, 0x0000)); break;
                    case 0x406: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.PRIORITIZE_CUT_COMMAND.ToString(), GetBoolParam(argument, 0x0000)); break;
                    // Word settings (force, offset, speed and up speed) need exactly two bytes.
                    case 0x408: if (2 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CUT_FORCE.ToString(), GetWordParam(argument, 0x0000)); break;
                    case 0x409: if (2 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CUTTER_OFFSET.ToString(), GetWordParam(argument, 0x0000)); break;
                    case 0x40A: if (2 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CUT_SPEED.ToString(), GetWordParam(argument, 0x0000)); break;
                    case 0x40B: if (2 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CUT_UP_SPEED.ToString(), GetWordParam(argument, 0x0000)); break;
                    case 0x40C: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.OVER_CUT.ToString(), GetBoolParam(argument, 0x0000)); break;
                    case 0x40D: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.SMOOTHING.ToString(), GetBoolParam(argument, 0x0000)); break;
                    // Overlap is the one single-byte setting kept as a raw byte value rather than
                    // a boolean.
                    case 0x40E: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.OVERLAP.ToString(), GetByteParam(argument, 0x0000)); break;
                    case 0x40F: if (1 != size) return; AddParams(ref value, ParameterCutOnlyEnum.PERFORATE.ToString(), GetBoolParam(argument, 0x0000)); break;
                    // Cutting time is a single dword, so exactly four bytes.
                    case 0x500: if (4 != size) return; AddParams(ref value, ParameterCutOnlyEnum.CUTTING_TIME.ToString(), GetDwordParam(argument, 0x0000)); break;
                }
            }
        }
        #endregion

        #region -変数

        #region -プロパティ

        #endregion

        #endregion
    }
}

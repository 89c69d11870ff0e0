/*
 * Decodes a received binary command (type, function, role and parameter bytes) into the JSON built
 * by the base interpreter, adding roll-specific operation names and parameter values.
 * InterpreterUICommand first trims trailing bytes that are not parameter data. It then hands
 * COMMON frames to the preset decoder and ROLL frames to the roll decoder. Each decoder sets the
 * operation from the GET, REQUEST or PUT bits of the type, and separately adds result parameters
 * when the type is zero or has the RESULT bit, so one frame can yield both. The operation names
 * written here are strings RollUICommandGenerator accepts, including the four-digit hex id suffix
 * on presets.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;

namespace BrivaVo.Library
{
    public class RollUICommandInterpreter : UICommandInterpreter
    {
        public RollUICommandInterpreter() : base()
        {
        }

        /// <summary>
        /// コマンド送受信用電文解析.
        /// </summary>
        /// <param name="type">種別.</param>
        /// <param name="func">機能.</param>
        /// <param name="role">要因.</param>
        /// <param name="argument">引数配列.</param>
        /// <param name="arrivalTime">受信時刻.</param>
        /// <returns>解釈結果.</returns>
        override protected JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            JObject value;
            // The base may return null. In that case nothing is decoded and null goes back to the
            // caller.
            value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (value == null)
            {
                return value;
            }

            // 解釈する必要がある長さを求めます
            var size = argument.Length;
            // size counts only the bytes to decode. For type 0 a trailing 32-bit parameter is
            // dropped: a 5-byte argument leaves size 1, so only argument[0] is copied. When the
            // Negative status bit is set, a trailing 2-byte null terminator is dropped instead.
            // The argument must be at least that long for size to stay non-negative.
            if (type == 0)
            {
                // 種別なしは要求であるためParameter(32bit)が含まれている
                size -= 4;
            }
            else if ((type & (byte)ResultStatus.Negative) != 0)
            {
                // 種別が異常終了の場合、Null文字が含まれている
                size -= 2;
            }
            // The decoders receive this trimmed copy together with size, which here always equals
            // usable.Length.
            byte[] usable = new byte[size];
            Array.Copy(argument, 0, usable, 0, size);

            // 汎用解釈
            if (func == (ushort)FunctionType.COMMON)
            {
                // Only COMMON and ROLL frames are decoded further. A frame with any other function
                // returns the base JSON unchanged.
                InterpreterCommonUICommand(ref value, type, role, usable, arrivalTime, size);
            }

            // 個別解釈
            if (func == (ushort)FunctionType.ROLL)
            {
                this.InterpreterRollUICommand(ref value, type, role, usable, arrivalTime, size);
            }
            return value;
        }

        /// <summary>
        /// コマンド送受信用電文解析(汎用実装).
        /// </summary>
        /// <param name="value">返却JSON(操作内容設定用).</param>
        /// <param name="type">種別.</param>
        /// <param name="role">要因.</param>
        /// <param name="argument">引数配列.</param>
        /// <param name="arrivalTime">受信時刻.</param>
        /// <param name="size">解釈する必要があるargument配列の長さ.</param>
        private void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (value == null)
            {
                return;
            }

            // 獲得コマンド
            if ((type & (byte)CommandType.GET) != 0)
            {
                // Both preset paths need at least 4 bytes: a word id at offset 0 and a
                // DataOrderType word at offset 2, in the order RollUICommandGenerator writes them.
                if (role == (ushort)CommonCommunicationRole.GET_PRESET_SETTING && 4 <= size)
                {
                    var id = GetWordParam(argument, 0);
                    var order = GetWordParam(argument, 2);
                    switch (order)
                    {
                        case (ushort)DataOrderType.SHEET_RELEASE:
                            // The id goes back into the operation name as four uppercase hex
                            // digits: id 161 yields GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_00A1,
                            // which the generator's suffix pattern matches. An order word outside
                            // the three cases sets no operation.
                            SetOperation(ref value, Regex.Replace($"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_SHEET_RELEASE_ID}", @"_ID$", $"_{id:X4}"));
                            break;

                        case (ushort)DataOrderType.HEAD_HEIGHT:
                            SetOperation(ref value, Regex.Replace($"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_HEAD_HEIGHT_ID}", @"_ID$", $"_{id:X4}"));
                            break;

                        case (ushort)DataOrderType.AUTO_MIDDLE_PINCH:
                            SetOperation(ref value, Regex.Replace($"{OperationRollEnum.GET_PRESET_SETTING_COMMAND_AUTO_MIDDLE_PINCH_ID}", @"_ID$", $"_{id:X4}"));
                            break;
                    }
                }
            }
            // This is not an else branch, so a type with both the GET and RESULT bits gets the
            // operation name and the value.
            if (type == 0 || (type & (byte)CommandType.RESULT) != 0)
            {
                if (role == (ushort)CommonCommunicationRole.GET_PRESET_SETTING && 4 <= size)
                {
                    var id = GetWordParam(argument, 0);
                    switch (GetWordParam(argument, 2))
                    {
                        case (ushort)DataOrderType.SHEET_RELEASE:
                            // The value is read from offset 4 and stored under a property named by
                            // the id in decimal. So id 0x00A1 becomes "161" here, even though the
                            // operation name carries "00A1".
                            AddParams(ref value, ParameterRollEnum.PRESET_SETTING_SHEET_RELEASE.ToString(), new JObject { new JProperty(id.ToString(), GetByteParam(argument, 4)) });
                            break;

                        case (ushort)DataOrderType.HEAD_HEIGHT:
                            // The head-height preset value is a dword at offset 4, unlike the
                            // one-byte values in the sheet-release and auto-middle-pinch cases.
                            AddParams(ref value, ParameterRollEnum.PRESET_SETTING_HEAD_HEIGHT.ToString(), new JObject { new JProperty(id.ToString(), GetDwordParam(argument, 4)) });
                            break;

                        case (ushort)DataOrderType.AUTO_MIDDLE_PINCH:
                            AddParams(ref value, ParameterRollEnum.PRESET_SETTING_AUTO_MIDDLE_PINCH.ToString(), new JObject { new JProperty(id.ToString(), GetByteParam(argument, 4)) });
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// コマンド送受信用電文解析(Roll実装).
        /// </summary>
        /// <param name="value">返却JSON(操作内容設定用).</param>
        /// <param name="type">種別.</param>
        /// <param name="role">要因.</param>
        /// <param name="argument">引数配列.</param>
        /// <param name="arrivalTime">受信時刻.</param>
        /// <param name="size">解釈する必要があるargument配列の長さ.</param>
        private void InterpreterRollUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (value == null)
            {
                return;
            }

            // 獲得コマンド
            if ((type & (byte)CommandType.GET) != 0)
            {
                // GET, REQUEST and PUT are tested in that order as an else-if chain, so when
                // several bits are set only the first match names the operation. A frame with type
                // 0 skips all three.
                switch (role)
                {
                    case (ushort)CommunicationRole.GET_HEAD_HEIGHT:
                        SetOperation(ref value, OperationRollEnum.GET_HEAD_HEIGHT_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.GET_HEAD_HEIGHT_SETTING:
                        SetOperation(ref value, OperationRollEnum.GET_HEAD_HEIGHT_SETTING_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.GET_SHEET_RELEASE:
                        SetOperation(ref value, OperationRollEnum.GET_SHEET_RELEASE_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.GET_SHEET_LENGTH:
                        SetOperation(ref value, OperationRollEnum.GET_SHEET_LENGTH_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.GET_PERFORATION_SHEET_CUT:
                        SetOperation(ref value, OperationRollEnum.GET_PERFORATION_SHEET_CUT_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.GET_SHEET_CUT_COUNT:
                        SetOperation(ref value, OperationRollEnum.GET_SHEET_CUT_COUNT_COMMAND.ToString());
                        break;

                    default:
                        break;
                }
            }

            // 要求コマンド
            else if ((type & (byte)CommandType.REQUEST) != 0)
            {
                switch (role)
                {
                    // Normal and perforation cut both use this role. Exactly one parameter byte
                    // must remain: 0x00 means normal and 0x01 means perforation, matching what the
                    // generator writes. Any other size or byte leaves the operation unset.
                    case (ushort)CommunicationRole.REQ_SHEET_CUT:                 //送り切り
                        {
                            if (size != 1)
                            {
                                break;
                            }

                            var operate = GetByteParam(argument, 0);
                            switch (operate)
                            {
                                case 0x00:        //通常送り切り
                                    SetOperation(ref value, OperationRollEnum.REQ_SHEET_CUT_COMMAND_NORMAL.ToString());
                                    break;

                                case 0x01:        //ミシン目送り切り
                                    SetOperation(ref value, OperationRollEnum.REQ_SHEET_CUT_COMMAND_PERFORATION.ToString());
                                    break;

                                default:
                                    break;
                            }
                            break;
                                
                        }

                    // 送り量値(START/END)選択
                    case (ushort)CommunicationRole.REQ_SELECT_HEAD_HEIGHT:
                        {
                            // Same single-byte rule here, with 0x00 for START and 0x01 for END.
                            if (size != 1)
                            {
                                break;
                            }

                            var number = GetByteParam(argument, 0);
                            switch (number)
                            {
                                case 0x00:
                                    SetOperation(ref value, OperationRollEnum.REQ_SELECT_HEAD_HEIGHT_COMMAND_START.ToString());
                                    break;

                                case 0x01:
                                    SetOperation(ref value, OperationRollEnum.REQ_SELECT_HEAD_HEIGHT_COMMAND_END.ToString());
                                    break;

                                default:
                                    break;
                            }
                            break;
                                
                        }

                    // There is no size check for this role; the operation is set whatever the
                    // payload.
                    case (ushort)CommunicationRole.REQ_SHEET_CUT_COUNT:           // シートカット回数の変更
                        SetOperation(ref value, OperationRollEnum.REQ_SHEET_CUT_COUNT_COMMAND.ToString());
                        break;

                    default:
                        break;
                }
            }

            // 設定コマンド
            else if ((type & (byte)CommandType.PUT) != 0)
            {
                // PUT frames only name the operation; the value that was set is not decoded.
                switch (role)
                {
                    case (ushort)CommunicationRole.SET_SHEET_RELEASE:
                        SetOperation(ref value, OperationRollEnum.SET_SHEET_RELEASE_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.SET_SHEET_LENGTH:
                        SetOperation(ref value, OperationRollEnum.SET_SHEET_LENGTH_COMMAND.ToString());
                        break;

                    case (ushort)CommunicationRole.SET_PERFORATION_SHEET_CUT:
                        SetOperation(ref value, OperationRollEnum.SET_PERFORATION_SHEET_CUT_COMMAND.ToString());
                        break;

                    default:
                        break;
                }
            }

            // 結果返答
            if (type == 0 || (type & (byte)CommandType.RESULT) != 0)
            {
                // A result value is taken only when size equals the field width exactly: 1 byte
                // for most roles, 4 for sheet length and 2 for cut count. A mismatched size adds
                // no parameter but keeps any operation already set above.
                switch (role)
                {
                    // Roles 0x0000 and 0x0001 are decoded the same way as GET_HEAD_HEIGHT and
                    // GET_HEAD_HEIGHT_SETTING respectively.
                    case 0x0000:
                    case (ushort)CommunicationRole.GET_HEAD_HEIGHT:
                        if (size != 1)
                        {
                            break;
                        }

                        AddParams(ref value, ParameterRollEnum.HEAD_HEIGHT.ToString(), GetByteParam(argument, 0));

                        break;

                    case 0x0001:
                    case (ushort)CommunicationRole.GET_HEAD_HEIGHT_SETTING:
                        if (size != 1)
                        {
                            break;
                        }

                        AddParams(ref value, ParameterRollEnum.HEAD_HEIGHT_SETTING.ToString(), GetByteParam(argument, 0));

                        break;

                    case (ushort)CommunicationRole.GET_SHEET_RELEASE:
                        if (size != 1)
                        {
                            break;
                        }

                        AddParams(ref value, ParameterRollEnum.SHEET_RELEASE.ToString(), GetByteParam(argument, 0));

                        break;

                    case (ushort)CommunicationRole.GET_SHEET_LENGTH:
                        // Sheet length is the only 4-byte roll result and is read as a dword from
                        // offset 0.
                        if (size != 4)
                        {
                            break;
                        }

                        AddParams(ref value, ParameterRollEnum.SHEET_LENGTH.ToString(), GetDwordParam(argument, 0));

                        break;

                    case (ushort)CommunicationRole.GET_PERFORATION_SHEET_CUT:
                        if (size != 1)
                        {
                            break;
                        }

                        AddParams(ref value, ParameterRollEnum.PERFORATION_SHEET_CUT.ToString(), GetByteParam(argument, 0));

                        break;

                    case (ushort)CommunicationRole.GET_SHEET_CUT_COUNT:
                        if (size != 2)
                        {
                            break;
                        }
                        
                        // Cut count is read as a 16-bit word, so the payload must be exactly 2
                        // bytes.
                        AddParams(ref value, ParameterRollEnum.SHEET_CUT_COUNT.ToString(), GetWordParam(argument, 0));
                        break;

                    default:
                        break;
                }
            }
        }
    }
}

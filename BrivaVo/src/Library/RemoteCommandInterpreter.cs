/*
 * Turns a "remote" socket reply into a JSON envelope with format, operation, param and time. The
 * JObject payload is mapped onto a RemoteCommandResponse, and Cmd is used twice: once to pick the
 * operation name and once to choose how the Argument bytes are decoded into param. Replies with
 * Result false skip decoding entirely. The byte order used for status words is fixed when the
 * interpreter is constructed, so one instance assumes the same endianness for every reply it
 * handles.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Text;


namespace BrivaVo.Library
{
    /// <summary>
    /// 受信したデータをJSON形式へ変換する RemoteCommand用
    /// </summary>
    public class RemoteCommandInterpreter : CommandInterpreter
    {
        /// <summary>
        /// isLittleEndianがderfaultの物
        /// </summary>
        private readonly bool isLittleEndian;

        /// <summary>
        /// Remoteコマンド用初期化設定
        /// データを受信し、socket ClientがLittle endianかどうかでRemoteコマンドのJSON変換に影響
        /// </summary>
        /// <param name="isLittleEndian"></param>
        public RemoteCommandInterpreter(bool isLittleEndian = true) => this.isLittleEndian = isLittleEndian;

        /// <summary>
        /// Returns null for a null socket, another protocol or unparsable data. A failed result
        /// gives operation and time with no param.
        /// </summary>
        public override JObject InterpreterCommand(SocketCommand socket)
        {
            if (socket == null)
            {
                return null;
            }

            if (!Equals(socket.protcol, "remote"))
            {
                return null;
            }

            if (socket.data is JObject data)
            {
                // Only a JObject payload reaches this mapping; any other data type falls through
                // to the final null return.
                var response = JsonParser.ToObject<RemoteCommandResponse>(data);
                if (response != null)
                {
                    string operation;
                    // An unknown Cmd leaves operation as an empty string; the reply is still
                    // returned.
                    InterpreterOperationRemoteCommand(out operation, response);

                    // A failed reply omits the "param" key entirely rather than sending an empty
                    // object, so consumers must check for its presence.
                    if(response.Result == false)
                    {
                        // データを受信できなかった場合
                        // paramのkeyは空
                        return new JObject
                        {
                            { "format", "remote" },
                            { "operation", operation },
                            { "time", socket.arrivalTime }
                        };
                    }
                    else
                    {
                        // データを受信できた場合
                        // paramのkeyはREMOTE_OPERATIONのkeyと同一とする
                        JObject param;
                        // param is always a new JObject, so a successful reply always carries a
                        // "param" key, even when the decoder added nothing to it.
                        InterpreterParameterRemoteCommand(out param, response);

                        return new JObject
                        {
                            { "format", "remote" },
                            { "param", param },
                            { "operation", operation },
                            { "time", socket.arrivalTime }
                        };
                    }
                }
            }
            // Reached when data is not a JObject or when the mapping gives null.
            return null;
        }

        /// <summary>
        /// REMOTEコマンドのOperationキーへ変換するメソッド
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="response"></param>
        private void InterpreterOperationRemoteCommand(out string operation, RemoteCommandResponse response)
        {
            // Set first because an out parameter must be assigned on every path, including unknown
            // command numbers.
            operation = string.Empty;
            // The numbers here must match the cases in InterpreterParameterRemoteCommand for a
            // command to get both a name and decoded parameters; the two switches are kept
            // separately.
            switch (response.Cmd)
            {
                case 0x0001:
                    operation = OperationRemoteEnum.GET_STATUS.ToString();
                    break;
                case 0x274:
                    operation = OperationRemoteEnum.REQ_SUB_POWER_OFF.ToString();
                    break;
                case 0x275:
                    operation = OperationRemoteEnum.REQ_SUB_POWER_ON.ToString();
                    break;
                case 0x277:
                    operation = OperationRemoteEnum.REQ_UPDATE_MODE.ToString();
                    break;
                case 0x279:
                    operation = OperationRemoteEnum.REQ_RESTART.ToString();
                    break;

                case 0x2C0:
                    operation = OperationRemoteEnum.GET_SYSTEM_REPORT.ToString();
                    break;
                case 0x66B4:
                    operation = OperationRemoteEnum.GET_CERTIFY_SERVICEMODE.ToString();
                    break;
                case 0x66B5:
                    operation = OperationRemoteEnum.SET_CERTIFY_SERVICEMODE.ToString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decodes the argument bytes by command; an unexpected length leaves param empty instead
        /// of failing.
        /// </summary>
        private void InterpreterParameterRemoteCommand(out JObject param, RemoteCommandResponse response)
        {
            param = new JObject();
            switch (response.Cmd)
            {
                case 0x0001:
                    // GET_STATUS needs exactly 8 bytes, read as two 32-bit words.
                    if (response.Argument.Length == 8)
                    {
                        // Both words start at zero and are built by OR-ing shifted bytes, so each
                        // of the 8 bytes lands in exactly one 8-bit slot.
                        var argument = new uint[2] { 0x00, 0x00 };
                        // The byte order comes from the constructor, not from each reply. Example:
                        // bytes 01 00 00 80 give word0 0x80000001 in little endian and 0x01000080
                        // in big endian.
                        if (isLittleEndian)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                argument[0] |= (uint)response.Argument[i] << i * 8;
                            }

                            for (int i = 4; i < 8; i++)
                            {
                                argument[1] |= (uint)response.Argument[i] << (i - 4) * 8;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                // Big-endian places the first byte in the top 8 bits; for the
                                // second word, (7 - i) gives shifts 24, 16, 8 and 0 for bytes 4 to
                                // 7.
                                argument[0] |= (uint)response.Argument[i] << (3 - i) * 8;
                            }

                            for (int i = 4; i < 8; i++)
                            {
                                argument[1] |= (uint)response.Argument[i] << (7 - i) * 8;
                            }
                        }


                        // Printerがアップデート中かどうか
                        if ((argument[0] & 0x80000000) != 0)
                        {
                            // The top bit of word0 switches the meaning of the other bits, so this
                            // branch reports update progress instead of the normal status flags,
                            // and update_mode is always true here.
                            param.Add("update_mode", ((argument[0] & 0x80000000) != 0));
                            // Example: word0 0x83420100 gives update_state 3 (bits 24 to 27),
                            // update_progress 0x42 = 66 and cpu_number 1.
                            param.Add("update_state", ((argument[0] & 0x0f000000) >> 24));
                            param.Add("update_progress", ((argument[0] & 0x00ff0000) >> 16));
                            param.Add("cpu_number", ((argument[0] & 0x0000ff00) >> 8));
                            // data_flush_size is the top byte of word1 (0 to 255) and is read the
                            // same way in both branches; e.g. word1 0x10000040 gives 16 with
                            // b_remote_control_busy true.
                            param.Add("data_flush_size", ((argument[1] & 0xff000000) >> 24));
                            param.Add("b_remote_control_busy", ((argument[1] & 0x00000040) != 0));
                            param.Add("b_remote_command_error", ((argument[1] & 0x00000010) != 0));
                        }
                        else
                        {
                            // Here update_mode is always false, because this branch runs only when
                            // the top bit of word0 is clear.
                            param.Add("update_mode", ((argument[0] & 0x80000000) != 0));
                            param.Add("job_cancel", ((argument[0] & 0x00004000) != 0));
                            param.Add("sleeping", ((argument[0] & 0x00002000) != 0));
                            param.Add("fatal_system_error", ((argument[0] & 0x00001000) != 0));
                            param.Add("motor_moving", ((argument[0] & 0x00000800) != 0));
                            param.Add("menu_operationg", ((argument[0] & 0x00000400) != 0));
                            param.Add("job_canceling", ((argument[0] & 0x00000200) != 0));
                            param.Add("command_processing", ((argument[0] & 0x00000100) != 0));
                            param.Add("stream_empty", ((argument[0] & 0x00000080) != 0));
                            param.Add("system_error", ((argument[0] & 0x00000040) != 0));
                            param.Add("pause", ((argument[0] & 0x00000020) != 0));
                            param.Add("state_lock", ((argument[0] & 0x00000010) != 0));
                            param.Add("platform_mode", ((argument[0] & 0x00000008) != 0));
                            // state is the low three bits of word0, a number from 0 to 7; e.g.
                            // word0 0x00002005 gives sleeping true and state 5.
                            param.Add("state", ((argument[0] & 0x00000007) >> 0));

                            param.Add("data_flush_size", ((argument[1] & 0xff000000) >> 24));
                            param.Add("b_power_on_immediate", ((argument[1] & 0x00000080) != 0));
                            param.Add("b_remote_control_busy", ((argument[1] & 0x00000040) != 0));
                            param.Add("b_remote_command_executing", ((argument[1] & 0x00000020) != 0));
                            param.Add("b_remote_command_error", ((argument[1] & 0x00000010) != 0));
                            param.Add("b_invalid_extra_status", ((argument[1] & 0x00000004) != 0));
                        }
                    }
                    break;

                case 0x2C0:
                    // An empty argument leaves param with no "report" key instead of adding an
                    // empty string.
                    if(response.Argument.Length != 0)
                    {
                        // Invalid UTF-8 sequences are replaced during decoding rather than
                        // rejected, so a report is always produced from nonempty bytes.
                        var report = Encoding.UTF8.GetString(response.Argument);
                        // The report is cut to 120000 characters after UTF-8 decoding, so the
                        // limit counts characters, not bytes.
                        if (report.Length > 120000)
                        {
                            report = report.Substring(0, 120000);
                        }
                        param.Add("report", report);
                    }
                    break;
                case 0x66B4:
                    {
                        // Any other length, including zero, adds no "enable" key.
                        if (response.Argument.Length == 1)
                        {
                            // Any nonzero byte counts as enabled.
                            param.Add("enable", (0 < response.Argument[0]) ? true : false);
                        }
                    }
                    break;

                // Commands 0x274, 0x275, 0x277, 0x279 and 0x66B5, as well as any unknown number,
                // land here, so a successful reply for them carries an empty param object.
                default:
                    break;
            }
        }
    }
}

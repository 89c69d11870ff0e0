/*
 * Turns a USB reply from the socket layer into a result JObject holding format "usb", the
 * operation name, the arrival time and, on success, decoded parameters. InterpreterCommand checks
 * the protocol tag and deserializes the data into USBCommandResponse. It then names the operation
 * from the command code and decodes the argument bytes for that code. A failed reply leaves out
 * "param".
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Text;

namespace BrivaVo.Library
{
    /// <summary>
    /// USBコマンドを解析するクラスの継承クラス
    /// </summary>
    public class USBCommandInterpreter : CommandInterpreter
    {
        /// <summary>
        /// USBコマンドの解析機能
        /// </summary>
        /// <param name="socket">USBコマンドの応答</param>
        /// <returns>成功：解析されたUSBコマンドの情報、失敗：null</returns>
        public override JObject? InterpreterCommand(SocketCommand? socket)
        {
            // A null input, another protocol, non-object data or an undeserializable reply each
            // yields null.
            if (socket == null)
            {
                return null;
            }
            if (!Equals(socket.protcol, "usb"))
            {
                return null;
            }

            if (socket.data is JObject usb_command_response)
            {
                USBCommandResponse? response = JsonParser.ToObject<USBCommandResponse>(usb_command_response);
                if (response != null)
                {
                    // An unknown command code gives an empty operation name but still produces a
                    // result.
                    InterpreterOperationUSBCommand(out string operation, response);

                    // A failure reply skips parameter decoding entirely.
                    if (!response.Result)
                    {
                        return new JObject
                        {
                            { "format", "usb" },
                            { "operation", operation },
                            { "time", socket.arrivalTime },
                        };
                    }

                    InterpreterParameterUSBCommand(out JObject param, response);
                    return new JObject
                    {
                        { "format", "usb" },
                        { "param", param },
                        { "operation", operation },
                        { "time", socket.arrivalTime },
                    };
                }
            }

            return null;
        }

        private void InterpreterOperationUSBCommand(out string operation, USBCommandResponse response)
        {
            operation = string.Empty;

            switch (response.Cmd)
            {
                case 0x02:
                    operation = OperationUSBEnum.GET_COMMAND_VERSION.ToString();
                    break;

                case 0x101:
                    operation = OperationUSBEnum.GET_FIRMWARE_VERSION.ToString();
                    break;

                case 0x2030:
                    operation = OperationUSBEnum.GET_PRODUCT_SERIAL_NUMBER.ToString();
                    break;

                case 0x3F4:
                    operation = OperationUSBEnum.REQ_SUB_POWER_OFF.ToString();
                    break;

                default:
                    break;
            }
        }

        private void InterpreterParameterUSBCommand(out JObject param, USBCommandResponse response)
        {
            param = new JObject();
            switch (response.Cmd)
            {
                // The command version needs exactly four bytes, each written as four lowercase hex
                // digits; for example, byte 0x1A becomes "001a". Any other length leaves param
                // empty.
                case 0x02:
                    if (response.Argument.Length == 4)
                    {
                        param.Add("verH", response.Argument[0].ToString("x4"));
                        param.Add("verL", response.Argument[1].ToString("x4"));
                        param.Add("endianlow", response.Argument[2].ToString("x4"));
                        param.Add("endianhigh", response.Argument[3].ToString("x4"));
                    }

                    break;

                // The firmware version and the serial are the raw argument bytes decoded as UTF-8;
                // an empty argument adds no key.
                case 0x101:
                    if (0 < response.Argument.Length)
                    {
                        param.Add("version", Encoding.UTF8.GetString(response.Argument));
                    }

                    break;

                case 0x2030:
                    if (0 < response.Argument.Length)
                    {
                        param.Add("serial", Encoding.UTF8.GetString(response.Argument));
                    }

                    break;

                // REQ_SUB_POWER_OFF and unknown codes produce an empty param object.
                default:
                    break;
            }
        }
    }
}

/*
 * Builds the USB command handed to the socket layer. GenerateCommand reads a command request,
 * checks that it is a USB_COMMAND, and picks a fixed type, command code and output buffer size
 * from the operation named in its "key" field. The result is serialized from USBCommandData into a
 * SocketCommand tagged with protocol "usb". USBCommandResponse is the matching shape for replies;
 * USBCommandInterpreter reads it and maps the same four command codes back to operation names.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// USBコマンドのデータモデル
    /// </summary>
    public class USBCommandData
    {
        /// <summary>
        /// USBコマンドの種別
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// USBコマンド
        /// </summary>
        [JsonProperty("cmd")]
        public ushort Cmd { get; set; }

        /// <summary>
        /// バッファサイズ
        /// </summary>
        [JsonProperty("outBufferSize")]
        public int OutBufferSize { get; set; }

        /// <summary>
        /// USBコマンドの引数
        /// </summary>
        [JsonProperty("argument")]
        public byte[] Argument { get; set; } = System.Array.Empty<byte>();
    }

    /// <summary>
    /// USBコマンドのレスポンスのデータモデル
    /// </summary>
    public class USBCommandResponse
    {
        /// <summary>
        /// USBコマンドの種別
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// USBコマンドの送信結果
        /// </summary>
        [JsonProperty("result")]
        public bool Result { get; set; } = true;

        /// <summary>
        /// USBコマンド
        /// </summary>
        [JsonProperty("cmd")]
        public ushort Cmd { get; set; }

        /// <summary>
        /// USBコマンドの引数
        /// </summary>
        [JsonProperty("argument")]
        public byte[] Argument { get; set; } = System.Array.Empty<byte>();
    }

    /// <summary>
    /// USBコマンドを生成するためのクラスの継承クラス
    /// </summary>
    public class USBCommandGenerator : CommandGenerator
    {
        /// <summary>
        /// コマンド生成ルーチン
        /// </summary>
        /// <param name="request">コマンドの生成に必要な情報</param>
        /// <returns>成功：コマンド、失敗：null</returns>
        public override SocketCommand? GenerateCommand(JObject request)
        {
            // Any request that does not parse, or that has a key other than USB_COMMAND, yields
            // null.
            CommandObjectModel? model = JsonParser.ToObject<CommandObjectModel>(request);
            if (model == null)
            {
                return null;
            }
            if (model.Key != CommandObjectModel.COMMAND_OPERATION_KEYS.USB_COMMAND)
            {
                return null;
            }

            JObject usb_comand = model.Value;
            USBCommandData usbCommandData = new USBCommandData();
            // The request needs a non-empty "key" and a non-null "value"; if either is missing,
            // the method falls through to null.
            if (usb_comand.ContainsKey("key"))
            {
                string? key = usb_comand["key"]?.ToString();
                if (key != null && !string.IsNullOrEmpty(key))
                {
                    if (usb_comand.ContainsKey("value") && usb_comand["value"] != null)
                    {
                        // An empty-string value is replaced by an empty object, so a request
                        // sending "" instead of {} still passes the object check below. The
                        // request JSON is modified in place.
                        if (usb_comand["value"]?.ToString() == string.Empty)
                        {
                            usb_comand["value"] = new JObject();
                        }

                        // The key must parse as an OperationUSBEnum; Enum.TryParse is
                        // case-sensitive here and also accepts numeric strings.
                        if (usb_comand["value"] is JObject && Enum.TryParse<OperationUSBEnum>(key, out OperationUSBEnum operation))
                        {
                            // An operation without a case here keeps the defaults (empty Type, Cmd
                            // 0, buffer size 0), and a command is still returned.
                            switch (operation)
                            {
                                case OperationUSBEnum.GET_COMMAND_VERSION:
                                    usbCommandData.Type = "GET";
                                    usbCommandData.Cmd = 0x02;
                                    usbCommandData.OutBufferSize = 4;
                                    break;

                                case OperationUSBEnum.GET_FIRMWARE_VERSION:
                                    usbCommandData.Type = "GET";
                                    usbCommandData.Cmd = 0x101;
                                    usbCommandData.OutBufferSize = 0;
                                    break;

                                case OperationUSBEnum.GET_PRODUCT_SERIAL_NUMBER:
                                    usbCommandData.Type = "GET";
                                    usbCommandData.Cmd = 0x2030;
                                    usbCommandData.OutBufferSize = 0;
                                    break;

                                // No buffer size is set for this case, so it stays 0. No case
                                // fills Argument, so each generated command carries an empty
                                // argument array.
                                case OperationUSBEnum.REQ_SUB_POWER_OFF:
                                    usbCommandData.Type = "REQ";
                                    usbCommandData.Cmd = 0x3F4;
                                    break;
                            }

                            // The "usb" protocol tag is the one USBCommandInterpreter requires on
                            // replies.
                            return new SocketCommand
                            {
                                protcol = "usb",
                                data = JsonParser.FromObject<JObject>(usbCommandData),
                            };
                        }
                    }
                }
            }

            return null;
        }
    }
}

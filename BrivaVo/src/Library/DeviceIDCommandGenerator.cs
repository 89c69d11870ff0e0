/*
 * Builds the command that asks a printer for its device ID, in one of two forms chosen by the
 * connection type given at construction. GenerateCommand returns null for input that does not
 * convert and for any operation other than DEVICE_ID. Otherwise an Ethernet generator yields an
 * snmp command carrying a mib identifier, and a USB generator yields a usb_deviceid command with
 * an empty payload.
 */
namespace BrivaVo.Library
{
    using Newtonsoft.Json.Linq;
    using BrivaVo.Common;
    using BrivaVo.Common.Utility;

    public class DeviceIDCommandGenerator : CommandGenerator
    {
        /// <summary>
        /// Ethernet接続であればTrue, USB接続であればFalse
        /// </summary>
        private readonly bool _ethernet;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="ethernet">Ethernet接続であればTrue, USB接続であればFalse</param>
        public DeviceIDCommandGenerator(bool ethernet)
        {
            this._ethernet = ethernet;
        }

        /// <summary>
        /// Ctor. Ethernet接続として生成される結果のCommandを生成する
        /// </summary>
        private DeviceIDCommandGenerator()
        {
            // The parameterless constructor fixes the Ethernet form.
            this._ethernet = true;
        }

        /// <summary>
        /// リクエスト情報をもとにコマンド発行データを生成する
        /// DeviceIDコマンドのためのコマンド発行情報の生成を行う
        /// </summary>
        /// <param name="request">生成元情報(Key, Value)</param>
        /// <returns>通信情報</returns>
        public override SocketCommand GenerateCommand(JObject request)
        {
            var obj = JsonParser.ToObject<CommandObjectModel>(request);
            if (obj == null)
            {
                return null;
            }

            // Returning null, not throwing, tells the caller that this generator does not handle
            // the request.
            if (obj.Key != CommandObjectModel.COMMAND_OPERATION_KEYS.DEVICE_ID)
            {
                return null;
            }

            if (this._ethernet)
            {
                return new SocketCommand
                {
                    protcol = "snmp",
                    data = new JObject
                    {
                        ["mib"] = "1.3.6.1.4.1.25816.3.2.1.1", // UNIQ_DEVICE_ID
                    },
                };
            }

            return new SocketCommand
            {
                protcol = "usb_deviceid",
                data = string.Empty, // リクエストには送信データ不要
            };
        }
    }
}

/*
 * Builds a "remote" SocketCommand whose data is a RemoteCommandData serialised to a JObject.
 * GenerateCommand first deserialises the request into CommandObjectModel and requires the
 * remote-command key. It then needs a non-empty key, a non-null value and an isLittle field
 * parsable as a boolean. The key must also parse to an OperationRemoteEnum member. Each member
 * sets a type string and a command number, and some also set a fixed argument. Any failed check
 * returns null.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// Printer制御用のJsonデータから、コマンドを生成するクラス
    /// </summary>
    public class RemoteCommandGenerator : CommandGenerator
    {
        public override SocketCommand GenerateCommand(JObject request)
        {
            var result = JsonParser.ToObject<CommandObjectModel>(request);
            // A request that cannot be converted ends here with null.
            if (result == null)
            {
                return null;
            }

            // キーチェック
            if (result.Key != CommandObjectModel.COMMAND_OPERATION_KEYS.REMOTE_COMMAND)
            {
                return null;
            }

            // data属性変更
            var data = result.Value;
            RemoteCommandData remote = new RemoteCommandData();

            // キー/値チェック
            if (data.ContainsKey("key"))
            {
                // TCP RemoteCommand操作キーチェック(Enum型に変換できるキーかチェックする
                string key = data["key"]?.ToString();
                // At this point key must be non-empty and value present and non-null; isLittle
                // only has to exist, and its format is checked next.
                if (key != null && !string.IsNullOrEmpty(key) &&
                    data.ContainsKey("value") && data["value"] != null &&
                    data.ContainsKey("isLittle"))
                {
                    // isLittle must read as true or false, without regard to case, or the method
                    // falls through and returns null.
                    bool isLittle = false;
                    var ret_isLittle = bool.TryParse(data["isLittle"]?.ToString(), out isLittle);
                    if (ret_isLittle)
                    {
                        // Remoteコマンド値がnullの場合を考慮
                        if (data["value"]?.ToString() == String.Empty)
                            data["value"] = new JObject();

                        // remoteコマンド値チェック
                        var value = data["value"] as JObject;
                        // enumへ変換できるかチェック
                        if (value != null && Enum.TryParse(key, out OperationRemoteEnum operationRemote))
                        {
                                // Enum.TryParse is case-sensitive here but also accepts numeric
                                // text. The endianness is set before the switch, so it is kept
                                // even when no case sets a command.
                                remote.IsLittle = isLittle;

                                // コマンド生成
                                switch (operationRemote)
                                {
                                    case OperationRemoteEnum.GET_STATUS:
                                        {
                                            remote.Type = "GET";
                                            remote.Cmd = 1;
                                        }
                                        break;

                                    case OperationRemoteEnum.GET_SYSTEM_REPORT:
                                        {
                                            remote.Type = "GET";
                                            remote.Cmd = 0x2C0;
                                        }
                                        break;

                                    case OperationRemoteEnum.GET_CERTIFY_SERVICEMODE:
                                        {
                                            remote.Type = "GET";
                                            remote.Cmd = 0x66B4;
                                        }
                                        break;

                                    case OperationRemoteEnum.REQ_SUB_POWER_OFF:
                                        {
                                            remote.Type = "REQ";
                                            remote.Cmd = 0x274;
                                        }
                                        break;

                                    case OperationRemoteEnum.REQ_SUB_POWER_ON:
                                        {
                                            remote.Type = "REQ";
                                            remote.Cmd = 0x275;

                                            // The argument bytes are fixed zeros, so isLittle
                                            // makes no difference to their content.
                                            byte[] argument = { 0x00, 0x00, 0x00, 0x00 };
                                            remote.Argument = argument;
                                        }
                                        break;

                                    case OperationRemoteEnum.REQ_UPDATE_MODE:
                                        {
                                            remote.Type = "REQ";
                                            remote.Cmd = 0x277;

                                            byte[] argument = { 0x00 };
                                            remote.Argument = argument;
                                        }
                                        break;

                                    case OperationRemoteEnum.REQ_RESTART:
                                        {
                                            remote.Type = "REQ";
                                            remote.Cmd = 0x279;

                                            byte[] argument = { 0x00, 0x00, 0x00, 0x00 };
                                            remote.Argument = argument;
                                        }
                                        break;

                                    case OperationRemoteEnum.SET_CERTIFY_SERVICEMODE:
                                        {
                                            // value must carry "enable" as true/false text. If it
                                            // does not, type, cmd and argument keep their defaults
                                            // and a command is still returned below.
                                            var enable = "enable";
                                            if (value.ContainsKey(enable))
                                            {
                                                bool isEnable;
                                                if (bool.TryParse(value[enable]?.ToString(), out isEnable))
                                                {
                                                    remote.Type = "SET";
                                                    remote.Cmd = 0x66B5;

                                                    // true is sent as the single byte 0x01 and false as
                                                    // 0x00.
                                                    byte[] argument = (isEnable) ? new byte[] { 0x01 } : new byte[] { 0x00 };
                                                    remote.Argument = argument;
                                                }
                                            }
                                        }
                                        break;

                                    // Members without a case here still produce a command carrying
                                    // the defaults: cmd 0, empty type and empty argument.
                                    default:
                                        break;
                                }

                                // REMOTEコマンド生成
                                return new SocketCommand
                                {
                                    protcol = "remote",
                                    data = JsonParser.FromObject<JObject>(remote)
                                };

                        }
                    }
                }
            }
            
            // 解析できなかった場合
            return null;
        }
    }
}

/*
 * Drives a USB printer by turning JSON requests into socket commands handed to the enqueue
 * function, and received socket commands back into parameter updates and callback answers. Request
 * dispatches by key to system handlers (Initialize, Finalize, Sync), command handlers (DEVICE_ID,
 * USB_COMMAND) and the D2C and notification handlers. Outgoing commands come from the first
 * generator in CommandGeneratorList that yields data. ProcessSocketCommand runs each interpreter
 * and routes results by "format": device-ID replies update Parameter and answer all queued
 * device-ID callbacks, and USB replies answer the callbacks registered under the matching
 * "operation". Sync starts a background loop requesting the device ID every 5000 ms until SyncEnd
 * clears SyncEnable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common.Utility;

namespace BrivaVo.Library
{
    /// <summary>
    /// Subclasses extend it by adding to CommandInterpreterList and CommandGeneratorList or by
    /// overriding the virtual request and sync steps.
    /// </summary>
    public abstract class USBModel : PrinterModel
    {
        /// <summary>
        /// Hands a built socket command onward; GetDeviceID and USBCommand treat a false return as
        /// a failed send.
        /// </summary>
        private readonly Func<SocketCommand, bool> enqueue;
        protected Library.Notification.NotificationDiagnostician? notificationDiagnostician;
        protected D2CDiagnostician? d2CDiagnostician;

        /// <summary>
        /// プリンタのパラメータ初期化が行われたか.
        /// 初期化はサーバ起動時に一度だけ行われます.
        /// USBは起動時は非接続になっているケースがあり、
        /// プリンタ切断状態の値取得時でも初期値以外の値を取得できるようにするため、
        /// 初期化の扱いをつける
        /// </summary>
        private bool PrinterParameterUpdated = false;

        /// <summary>
        /// Background loop started by SyncCommand; SyncCheck and SyncEnd poll it until it finishes.
        /// </summary>
        private Task? SyncThread = null;

        /// <summary>
        /// Guards the sync loop: SyncStart sets it before starting the loop, SyncEnd clears it, and
        /// the loop exits after its current wait.
        /// </summary>
        protected bool SyncEnable = false;

        /// <summary>
        /// Tried in list order; the constructor registers the device-ID entries before the USB
        /// entries.
        /// </summary>
        protected List<CommandInterpreter> CommandInterpreterList = new List<CommandInterpreter>();
        protected List<CommandGenerator> CommandGeneratorList = new List<CommandGenerator>();
        /// <summary>
        /// Callbacks waiting for the next device-ID reply; all are answered together when any such
        /// reply arrives, so overlapping requests share one send.
        /// </summary>
        private readonly ConcurrentQueue<Action<bool, JObject>> DeviceIDCallbackList = new ConcurrentQueue<Action<bool, JObject>>();
        /// <summary>
        /// Callbacks waiting for a USB command reply, keyed by the request's argument "key" and
        /// answered when a reply's "operation" equals that key.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<Action<bool, JObject>>> USBCommandCallbackDictionary = new ConcurrentDictionary<string, List<Action<bool, JObject>>>();

        /// <summary>
        /// Set by the sync loop's callback once a device-ID reply has been processed; SyncWait
        /// polls it and SyncCommand clears it when a new loop starts.
        /// </summary>
        private bool getted = false;
        /// <summary>
        /// Outcome passed to the sync loop's latest device-ID callback, returned by SyncWait.
        /// </summary>
        private bool deviceidResult = false;

        /// <summary>
        /// True while a device-ID request is outstanding; GetDeviceID only sends when it is false
        /// and otherwise just queues the callback.
        /// </summary>
        private bool GettingDeviceID = false;

        public USBModel(
            string machineID,
            Func<SocketCommand, bool> enqueue,
            ILocalResourceAccessor accessor,
            Func<JObject, Task<bool>> notificationFunc,
            Func<JObject, Task<JObject>> d2cInvokeFunc
            ) : base(machineID, enqueue, accessor, notificationFunc, d2cInvokeFunc)
        {
            this.enqueue = enqueue;

            // Device-ID pairs are added first, so when both generators accept a request the
            // device-ID generator's command is used.
            CommandInterpreterList.Add(new DeviceIDCommandInterpreter());
            CommandGeneratorList.Add(new DeviceIDCommandGenerator(false));

            CommandInterpreterList.Add(new USBCommandInterpreter());
            CommandGeneratorList.Add(new USBCommandGenerator());

            SetPort(string.Empty);
        }

        /// <summary>
        /// USB出力先の設定.
        /// </summary>
        /// <param name="port">IPアドレスを示す文字列、USBの場合はデバイスID.</param>
        public override bool SetPort(object port)
        {
            // Only strings are accepted; any other port type, including null, returns false and
            // leaves Port unchanged.
            if (port is string received_port)
            {
                // Setting the same value again does nothing, so SYMBOLIC_NAME is rewritten only on
                // a real change; true is still returned.
                if (this.Port.Equals(received_port) == false)
                {
                    this.Port = received_port;

                    this.Parameter.SetParameter(new JObject()
                    {
                        { "key", "SYMBOLIC_NAME" },
                        { "value", received_port },
                    });
                }

                return true;
            }

            return false;
        }
        public override object GetPort()
        {
            return this.Port;
        }
        /// <summary>
        /// イベント処理（受信データ.
        /// </summary>
        /// <param name="command">受信データ.</param>
        public override void ProcessSocketCommand(SocketCommand command)
        {
            // Every interpreter sees the command, not just the first match, so one command can
            // produce several interpreted results, each processed in turn.
            foreach (var interpreter in CommandInterpreterList)
            {
                if (interpreter is null)
                {
                    continue;
                }

                var interpretedCommand = interpreter.InterpreterCommand(command);
                if (!(interpretedCommand is null))
                {
                    this.ProcessInterpretedCommand(interpretedCommand);
                }
            }
        }
        /// <summary>
        /// 送信用ソケットコマンドの生成.
        /// </summary>
        /// <param name="json">コマンド種別を表すキーと、コマンドパラメータを示すオブジェクト.</param>
        /// <returns>生成したコマンド. 生成できない場合は空のコマンドを返します.</returns>
        protected virtual SocketCommand GenerateSocketCommand(JObject json)
        {
            // The first generator whose result has non-null data wins.
            foreach (var item in CommandGeneratorList)
            {
                if (item == null) continue;

                var result = item.GenerateCommand(json);
                if (result != null && result.data != null)
                {
                    return result;
                }
            }
            // Signals that no generator produced a command; GetDeviceID treats an empty protcol as
            // this case.
            return new SocketCommand();
        }
        /// <summary>
        /// コマンド解釈の処理.
        /// </summary>
        /// <param name="interpretedCommand">解釈後のコマンド.</param>
        protected virtual void ProcessInterpretedCommand(JObject interpretedCommand)
        {
            // A null format becomes "" and matches no case, so unrecognised formats are dropped
            // silently.
            switch (JsonParser.ToObject<string>(interpretedCommand["format"]) ?? "")
            {
                case "deviceid":
                    this.ProcessInterpretedDeviceIDCommand(interpretedCommand);
                    break;
                case "usb":
                    this.ProcessInterpretedUSBCommand(interpretedCommand);
                    break;
            }
        }
        private void ProcessInterpretedDeviceIDCommand(JObject interpretedCommand)
        {
            // Expected as an array of { key, value } objects; e.g. [{ "key": "X", "value": 1 }]
            // sets parameter X to 1, stamped with the reply time.
            var parameterList = JsonParser.ToObject<JArray>(interpretedCommand["params"]);
            // Without a usable time the current time is used as the change stamp.
            var time = JsonParser.ToObject<DateTimeOffset?>(interpretedCommand["time"]) ?? DateTimeOffset.Now;

            // Waiting callbacks are answered even when the reply carries no params.
            if (parameterList is null)
            {
                this.AnswerDeviceIDCallbacks();
                return;
            }
            foreach (JToken item in parameterList)
            {
                // Entries that are not objects or lack a key are skipped; a missing value is
                // stored as null.
                if (item is not JObject itemObj || itemObj is null)
                {
                    continue;
                }

                var key = itemObj["key"]?.ToString();

                if (key is null)
                {
                    continue;
                }

                var value = itemObj["value"];

                var changeModel = new ChangedParameterModel()
                {
                    Key = key,
                    Value = value,
                    ChangeDatetime = time,
                };

                // The change model is converted to a JObject because SetParameter takes JSON; a
                // failed conversion passes an empty object.
                this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changeModel) ?? new JObject());
            }

            this.AnswerDeviceIDCallbacks();
        }
        private void AnswerDeviceIDCallbacks()
        {
            // Callbacks are answered after the parameters are applied, so a caller sees the new
            // values.
            while (!this.DeviceIDCallbackList.IsEmpty)
            {
                // TryDequeue can lose a race with another caller draining the queue, in which case
                // the loop just re-checks IsEmpty.
                if (this.DeviceIDCallbackList.TryDequeue(out var callback) && !(callback is null))
                {
                    // Every waiting callback gets success with reason 0, whatever the reply
                    // contained.
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                }
            }
            // Clearing the flag lets the next GetDeviceID call send a new command instead of only
            // queueing.
            this.GettingDeviceID = false;
        }
        private void ProcessInterpretedUSBCommand(JObject interpretedCommand)
        {
            // Replies without a param object or a parsable time are dropped, leaving their
            // callbacks registered.
            if (!interpretedCommand.ContainsKey("param"))
            {
                return;
            }
            if (interpretedCommand["param"] is not JObject dataObj || dataObj is null)
            {
                return;
            }

            if (!DateTimeOffset.TryParse(interpretedCommand["time"]?.ToString() ?? string.Empty, out DateTimeOffset time))
            {
                return;
            }

            // Each property of param is copied into a new object, so the callbacks receive a
            // separate JObject.
            JObject result = new JObject();
            foreach (var item in dataObj)
            {
                result.Add(item.Key, item.Value);
            }

            // Only replies naming an operation answer callbacks; TryRemove takes the whole list,
            // so each registration is answered once.
            if (interpretedCommand.ContainsKey("operation"))
            {
                var id = JsonParser.ToObject<string>(interpretedCommand["operation"]);
                if (!(id is null) && this.USBCommandCallbackDictionary.TryRemove(id, out var callbacks))
                {
                    callbacks.ForEach((callback) =>
                    {
                        // An empty param gives value "" instead of {}; e.g. param { "a": 1 } gives
                        // value { "a": 1 }.
                        callback.Invoke(true, new JObject { ["reason"] = 0, ["value"] = result.Count > 0 ? result : string.Empty });
                    });
                }
            }
        }
        /// <summary>
        /// Rejections are answered on a thread-pool task rather than inline: reason -2 while
        /// disconnected, -1 when the JSON does not parse as a request model.
        /// </summary>
        public override bool Request(JObject json, Action<bool, JObject> callback)
        {
            // 切断時はコマンドを受け付けない.
            if (this.ConnectionStatus == PrinterConnectStatusEnum.Disconnect)
            {
                Task.Run(() =>
                {
                    Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -2 });
                });

                return false;
            }

            var requestModel = BrivaVo.Common.Utility.JsonParser.ToObject<RequestJsonModel>(json);

            if (requestModel == null)
            {
                Task.Run(() =>
                {
                    Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });

                return false;
            }

            // Keys not handled here fall through to the base PrinterModel.Request with the
            // original JSON.
            switch (requestModel.Key)
            {
                case RequestJsonModel.REQUEST_KEYS.SYSTEM_PARAMETER:
                    return this.RequestSystemParameter(requestModel.Value, callback);
                case RequestJsonModel.REQUEST_KEYS.COMMAND_PARAMETER:
                    return this.RequestCommandParameter(requestModel.Value, callback);
                case RequestJsonModel.REQUEST_KEYS.D2C_DIAGNOSTICIAN_PARAMETER:
                    return this.RequestD2CParameter(requestModel.Value, callback);
                case RequestJsonModel.REQUEST_KEYS.NOTIFICATION_DIAGNOSTICIAN_PARAMETER:
                    return this.RequestNotificationParameter(requestModel.Value, callback);
                default:
                    return base.Request(json, callback);
            }
        }
        /// <summary>
        /// システムパラメータ通信.
        /// </summary>
        /// <param name="json">システム操作コマンド.</param>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>システムパラメータ通信に成功した場合はtrue、失敗した場合はfalse.</returns>
        protected virtual bool RequestSystemParameter(JObject json, Action<bool, JObject> callback)
        {
            // A missing type becomes "" and is answered as invalid with reason -1.
            string cmd = json["type"]?.ToString() ?? "";
            return cmd switch
            {
                "Initialize" => this.Initialize(callback),
                "Finalize" => this.Finalize(callback),
                "Sync" => this.Sync(callback),
                _ => Invalid(callback),
            };
        }
        /// <summary>
        /// 使用開始処理.
        /// </summary>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>リクエスト成功で{true},失敗で{false}.</returns>
        protected virtual bool Initialize(Action<bool, JObject> callback)
        {
            // Later Initialize calls keep the current parameter values and only re-initialise the
            // D2C class.
            if (!this.PrinterParameterUpdated)
            {
                this.Parameter.Initialize();
                this.PrinterParameterUpdated = true;
            }

            // Skipped when no D2C diagnostician has been assigned.
            this.d2CDiagnostician?.InitializeD2CClass(this.ConnectionSettings);

            if (callback != null)
            {
                // Called inline, so the callback runs before Initialize returns.
                callback(true, new JObject() { ["reason"] = 0 });
            }

            return true;
        }
        /// <summary>
        /// 使用終了処理.
        /// </summary>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>リクエスト成功で{true},失敗で{false}.</returns>
        protected virtual bool Finalize(Action<bool, JObject> callback)
        {
            // SyncEnd returns immediately; the callback is answered later from taskStatus, reason
            // 0 when it yields true, otherwise 3.
            var result = this.SyncEnd(out Task<bool> taskStatus);

            // The D2C class is finalised right away, without waiting for the sync loop to stop.
            this.d2CDiagnostician?.FinalizeD2CClass();

            Task.Run(async () =>
            {
                if (await taskStatus)
                {
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });

                }
                else
                {
                    callback?.Invoke(false, new JObject() { ["reason"] = 3 });
                }
            });
            // Returns SyncEnd's immediate result; the real outcome reaches the caller only through
            // the callback.
            return result;
        }
        /// <summary>
        /// プリンタ状態を更新する.
        /// </summary>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>リクエスト成功で{true},失敗で{false}.</returns>
        protected virtual bool Sync(Action<bool, JObject> callback)
        {
            // The callback is answered once SyncWait sees a device-ID reply, with reason 3 if that
            // reply's result was false.
            var result = this.SyncStart(out Task<bool> taskStatus);

            Task.Run(async () =>
            {
                if (await taskStatus)
                {
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });

                }
                else
                {
                    callback?.Invoke(false, new JObject() { ["reason"] = 3 });
                }
            });
            return result;
        }
        /// <summary>
        /// If the loop is not running, waits for any earlier loop to finish, enables syncing and
        /// starts a new one; either way taskStatus ends with SyncWait's result.
        /// </summary>
        protected virtual bool SyncStart(out Task<bool> taskStatus)
        {
            taskStatus = Task.Run(async () =>
            {
                if (!this.SyncEnable)
                {
                    await this.SyncCheck();

                    this.SyncEnable = true;
                    this.SyncCommand();
                }

                // When the loop was already running, getted may already be true from an earlier
                // reply, so this returns that earlier result at once.
                return await this.SyncWait();
            });
            return true;
        }
        /// <summary>
        /// Clears SyncEnable, then polls every 100 ms until the loop task leaves its current delay
        /// and exits.
        /// </summary>
        protected virtual bool SyncEnd(out Task<bool> taskStatus)
        {
            taskStatus = Task.Run(async () =>
            {
                if (this.SyncEnable)
                {
                    this.SyncEnable = false;
                }

                while (
                    this.SyncThread is not null &&
                    !this.SyncThread.IsCompleted &&
                    !this.SyncThread.IsCanceled &&
                    !this.SyncThread.IsFaulted)
                {
                    await Task.Delay(100);
                }

                // True when no loop was ever started or the loop task has finished.
                return this.SyncThread is null || this.SyncThread.IsCompleted;
            });

            return true;
        }
        /// <summary>
        /// Waits in 100 ms steps until the previous loop task has finished; returns at once if none
        /// was started.
        /// </summary>
        protected virtual async Task SyncCheck()
        {
            if (this.SyncThread != null)
            {
                while (!this.SyncThread.IsCompleted)
                {
                    await Task.Delay(100);
                }
            }
        }
        protected virtual void SyncCommand()
        {
            // Reset so SyncWait waits for a reply produced by this new loop.
            this.getted = false;
            this.SyncThread = Task.Run(async () =>
            {
                await Task.Delay(10);
                // SyncEnable is checked only between ticks, so stopping can take up to 5000 ms.
                while (this.SyncEnable)
                {
                    // A new command is sent on every tick, even if the last reply never arrived.
                    this.GettingDeviceID = false;
                    // The callback only records the outcome for SyncWait; it joins the queued
                    // device-ID callbacks and is answered when any reply arrives.
                    this.GetDeviceID(new JObject(), (result, details) =>
                    {
                        this.deviceidResult = result;
                        this.getted = true;
                    });

                    //「紙が正しくセッティングされていません」警告対応の間隔短縮.
                    //「プリントヘッドの準備中です」エラー対応のため5000msに定期取得.
                    await Task.Delay(5000);
                }
            });
        }
        /// <summary>
        /// Polls every 100 ms with no timeout until a device-ID reply has been processed.
        /// </summary>
        protected virtual async Task<bool> SyncWait()
        {
            while (!this.getted)
            {
                await Task.Delay(100);
            }
            return this.deviceidResult;
        }
        /// <summary>
        /// コマンド送信.
        /// </summary>
        /// <param name="json">送信コマンド.</param>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>送信成功の場合がtrue.</returns>
        protected virtual bool RequestCommandParameter(JObject json, Action<bool, JObject> callback)
        {
            // DEVICE_ID and USB_COMMAND receive the whole request object; other types are answered
            // with reason -1.
            string cmd = json["type"]?.ToString() ?? "";
            return cmd switch
            {
                "DEVICE_ID" => this.GetDeviceID(json, callback),
                "USB_COMMAND" => this.USBCommand(json, callback),
                _ => Invalid(callback),
            };
        }
        /// <summary>
        /// While a request is outstanding no command is built and the callback is only queued for
        /// the same reply. Send failures answer reason 2 when no generator produced a command and
        /// reason 1 when enqueue refused it.
        /// </summary>
        protected virtual bool GetDeviceID(JObject json, Action<bool, JObject> callback)
        {
            if (!this.GettingDeviceID)
            {
                this.GettingDeviceID = true;
                var model = new CommandObjectModel();
                model.Key = CommandObjectModel.COMMAND_OPERATION_KEYS.DEVICE_ID;
                model.Value = new JObject();
                var convert = new JObject(JsonParser.FromObject<JObject>(model) ?? new JObject());
                var socketCommand = this.GenerateSocketCommand(convert);

                if (socketCommand.protcol == string.Empty)
                {
                    Task.Run(async () =>
                   {
                       await Task.Delay(1);
                       callback?.Invoke(false, new JObject() { ["reason"] = 2 });
                   });
                    return false;
                }

                if (!this.enqueue.Invoke(socketCommand))
                {
                    // Clears the flag so a later call can retry the send.
                    this.GettingDeviceID = false;

                    Task.Run(async () =>
                   {
                       await Task.Delay(1);
                       callback?.Invoke(false, new JObject() { ["reason"] = 1 });
                   });
                    return false;
                }
            }

            // A null callback still sends the command but registers nothing.
            if (callback != null)
            {
                this.DeviceIDCallbackList.Enqueue(callback);
            }

            return true;
        }
        /// <summary>
        /// Needs an argument object with a "key"; that key goes into the command and also
        /// identifies the reply. Without it false is returned and the callback is never called.
        /// </summary>
        protected virtual bool USBCommand(JObject json, Action<bool, JObject> callback)
        {
            if (json["argument"] is JObject argument && argument is not null &&
                argument["key"] is not null)
            {
                var model = new CommandObjectModel();
                model.Key = CommandObjectModel.COMMAND_OPERATION_KEYS.USB_COMMAND;
                model.Value = argument;
                var convert = new JObject(JsonParser.FromObject<JObject>(model) ?? new JObject());
                var socketCommand = this.GenerateSocketCommand(convert);

                // An enqueue failure answers reason -3 and registers no callback.
                if (!this.enqueue.Invoke(socketCommand))
                {
                    Task.Run(async () =>
                   {
                       await Task.Delay(1);
                       callback?.Invoke(false, new JObject() { ["reason"] = -3 });
                   });
                    return false;
                }

                // A JSON string key gives its plain text, so e.g. key "status" waits for a reply
                // whose operation is "status".
                var key = argument["key"]?.ToString() ?? string.Empty;

                if (callback != null)
                {
                    // A new list is stored on every registration, so a list being answered is
                    // never modified.
                    this.USBCommandCallbackDictionary.AddOrUpdate(
                        key,
                        _ => new List<Action<bool, JObject>>() { callback },
                        (_, list) => new List<Action<bool, JObject>>(list) { callback });
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Only the D2CDiagnosticianRequest type is handled; anything else is answered with reason
        /// -1.
        /// </summary>
        protected virtual bool RequestD2CParameter(JObject json, Action<bool, JObject> callback)
        {
            string? type = json["type"]?.ToString();

            return type switch
            {
                "D2CDiagnosticianRequest" => this.RequestD2CDiagnosticianRequest(json, callback),

                _ => Invalid(callback),
            };
        }
        /// <summary>
        /// The argument must parse as a D2CDiagnosticianObjectModel; the request then runs on a
        /// worker task and true is returned before the outcome is known.
        /// </summary>
        protected virtual bool RequestD2CDiagnosticianRequest(JObject json, Action<bool, JObject> callback)
        {
            var argument = json["argument"] as JObject;

            if (argument is not null && BrivaVo.Common.Utility.JsonParser.ToObject<D2CDiagnosticianObjectModel>(argument) is not null)
            {
                Task.Run(async () =>
                {
                    // Success needs the response's "result" to be boolean true; with no
                    // diagnostician an empty object stands in, which has no result and so fails
                    // with reason 2.
                    if (JsonParser.ToObject<bool?>((await (this.d2CDiagnostician?.Request(argument) ?? Task.Run(() => new JObject())))["result"]) is bool value && value is true)
                    {
                        callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                    }
                    else
                    {
                        callback?.Invoke(false, new JObject() { ["reason"] = 2 });
                    }
                });
                return true;
            }
            else
            {
                Task.Run(async () =>
                {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }
        /// <summary>
        /// 通知システムに対する要求.
        /// </summary>
        /// <param name="json">要求.</param>
        /// <param name="callback">成功か否かを渡すコールバック.</param>
        /// <returns>送信成功の場合がtrue.</returns>
        protected virtual bool RequestNotificationParameter(JObject json, Action<bool, JObject> callback)
        {
            string? type = json["type"]?.ToString();

            return type switch
            {
                "NotificationDiagnosticianRequest" => this.RequestNotificationDiagnosticianRequest(json, callback),

                _ => Invalid(callback),
            };
        }
        /// <summary>
        /// Unlike the D2C path, the request runs synchronously and the callback is invoked before
        /// this method returns.
        /// </summary>
        protected virtual bool RequestNotificationDiagnosticianRequest(JObject json, Action<bool, JObject> callback)
        {
            var argument = json["argument"] as JObject;

            if (argument is not null && BrivaVo.Common.Utility.JsonParser.ToObject<NotificationDiagnosticianObjectModel>(argument) is not null)
            {
                // A missing diagnostician counts as failure with reason 2; true is still returned
                // because the argument was valid.
                if (this.notificationDiagnostician?.Request(argument) ?? false)
                {
                    if (callback != null)
                    {
                        callback(true, new JObject() { ["reason"] = 0 });
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false, new JObject { ["reason"] = 2 });
                    }

                }
                return true;
            }
            else
            {
                if (callback != null)
                {
                    callback(false, new JObject { ["reason"] = -1 });
                }
                return false;
            }
        }

#pragma warning disable CA1822
        /// <summary>
        /// Shared answer for unknown types: reason -1 on a worker task and false to the caller.
        /// </summary>
        static bool Invalid(Action<bool, JObject> callback)
        {
            Task.Run(async () =>
            {
                await Task.Delay(1);
                callback?.Invoke(false, new JObject() { ["reason"] = -1 });
            });
            return false;
        }
#pragma warning restore CA1822
    }

    /// <summary>
    /// 電子コマンド.
    /// </summary>
    [JsonObject("commandobjectmodel")]
    class CommandObjectModel
    {
        /// <summary>
        /// INVALID is 0, the default Key of a newly created model.
        /// </summary>
        public enum COMMAND_OPERATION_KEYS
        {
            /// <summary>無効なコマンド.</summary>
            INVALID = 0,
            /// <summary>機器情報の要求.</summary>
            DEVICE_ID,
            /// <summary>UIコマンド.</summary>
            UI_COMMAND,
            /// <summary>リモートコマンド.</summary>
            REMOTE_COMMAND,
            /// <summary>印刷出力データ.</summary>
            PRINTER_OUTPUT,
            /// <summary>USBダイレクト出力コマンド</summary>
            USB_COMMAND,
        }

        [JsonProperty("key")]
        public COMMAND_OPERATION_KEYS Key { get; set; }
        [JsonProperty("value")]
        public JObject Value { get; set; } = new JObject();
    }
}

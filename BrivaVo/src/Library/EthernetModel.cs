/*
 * Abstract base for printers reached over Ethernet. It turns replies from the socket into JSON
 * through the interpreter list and routes them by their "format" value, and it turns caller
 * requests into socket commands through the generator list and hands them to the enqueue function.
 * Each caller's callback is parked until its reply arrives: output callbacks by process id,
 * device-ID callbacks in a queue, and remote-command callbacks by command key. A background loop
 * polls the device ID every 5 seconds while SyncEnable is set; Sync starts it and Finalize stops
 * it. A service-mode protect request runs a timed background task, and a newer request replaces
 * any running one.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Common.Interface;
using BrivaVo.Library.Notification;

namespace BrivaVo.Library
{
    /// <summary>
    /// イーサネットで通信を行うプリンターを表現する規定クラス
    /// </summary>
    public abstract class EthernetModel :
        PrinterModel
    {
        /// <summary>
        /// データをキューへ追加する処理
        /// </summary>
        private readonly Func<SocketCommand, bool> enqueue;

        /// <summary>
        /// 通知の結果としてデバイスIDコマンドを送信
        /// </summary>
        protected NotificationDiagnostician notificationDiagnostician;

        /// <summary>
        /// 診断情報の送信
        /// </summary>
        protected D2CDiagnostician d2CDiagnostician;

        /// <summary>
        /// 出力中の処理ID
        /// </summary>
        public string OutputID { get; private set; } = string.Empty;

        /// <summary>
        /// 出力のコールバック結果リスト
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<bool, JObject>> OutputCallbackLists = new ConcurrentDictionary<string, Action<bool, JObject>>();

        /// <summary>
        /// DeviceIDのコールバック結果リスト
        /// </summary>
        private readonly ConcurrentQueue<Action<bool, JObject>> DeviceIDCallbackList = new ConcurrentQueue<Action<bool, JObject>>();

        /// <summary>
        /// リモートコマンドのコールバック結果リスト
        /// </summary>
        private readonly ConcurrentDictionary<string, List<Action<bool, JObject>>> RemoteCommandCallbackDictionary = new ConcurrentDictionary<string, List<Action<bool, JObject>>>();

        /// <summary>
        /// コマンド解析の規定
        /// </summary>
        protected List<CommandInterpreter> CommandInterpreterList = new List<CommandInterpreter>();

        /// <summary>
        /// コマンド作成の規定
        /// </summary>
        protected List<CommandGenerator> CommandGeneratorList = new List<CommandGenerator>();

        /// <summary>
        /// プリンターのバイトオーダー
        /// </summary>
        internal bool isLittleEndian = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineID">マシンID</param>
        /// <param name="enqueue">データ登録関数</param>
        /// <param name="accessor">ローカルリソースアクセサ</param>
        /// <param name="notificationFunc">通知バックグラウンド実行処理</param>
        /// <param name="d2cInvokeFunc">出力統計情報登録</param>
        public EthernetModel(string machineID, Func<SocketCommand, bool> enqueue, ILocalResourceAccessor accessor, Func<JObject, Task<bool>> notificationFunc, Func<JObject, Task<JObject>> d2cInvokeFunc)
            :base(machineID, enqueue, accessor, notificationFunc, d2cInvokeFunc)
        {
            // The base class also receives enqueue, but this copy is what GetDeviceID, OutputData,
            // RemoteCommand, ReqUpdateMode and ReqReboot call to queue their socket commands.
            this.enqueue = enqueue;

            // ProcessSocketCommand tries the interpreters in the order they are added here: device
            // ID, bulk, panel, then remote.
            CommandInterpreterList.Add(new DeviceIDCommandInterpreter());
            // GenerateSocketCommand uses the first generator that returns a command with data, so
            // the device-ID generator is asked before the remote one.
            CommandGeneratorList.Add(new DeviceIDCommandGenerator(true));

            CommandInterpreterList.Add(new BulkCommandInterpreter());

            CommandInterpreterList.Add(new PanelCommandInterpreter());

            CommandInterpreterList.Add(new RemoteCommandInterpreter(true));
            CommandGeneratorList.Add(new RemoteCommandGenerator());

            // Parameter and connection-setting changes reach the diagnosticians the model holds.
            Parameter.ParameterChanged += change => {
                // Both calls are null-conditional because neither diagnostician is assigned in
                // this class, so either may still be null when a parameter changes.
                d2CDiagnostician?.ParameterChange(change);
                notificationDiagnostician?.ParameterChange(change);
            };
            // Only a change to ConnectionSettings is passed on, so the D2C diagnostician always
            // works from the current connection settings.
            PropertyChanged += (sender, e) => {
                if (e.PropertyName == nameof(ConnectionSettings)) {
                    d2CDiagnostician?.PrinterConnectSettingChanged(ConnectionSettings);
                }
            };

            // Gives Port an IPAddress from the start, so GetPort returns an address and the
            // IP_ADDRESS parameter is recorded. The address is all zeros.
            SetPort(new IPAddress(new byte[4]));
        }

        /// <summary>
        /// 出力中の進捗状況
        /// </summary>
        private int _outputProgress = 0;

        /// <summary>
        /// プリンターパラメータの初期化状態
        /// </summary>
        private bool PrinterParameterUpdated;

        /// <summary>
        /// サービスモードスライド防止のバックグラウンド処理
        /// </summary>
        private Task ExecSVModeProtectTask;

        /// <summary>
        /// 同期処理のスレッド
        /// </summary>
        private Task SyncThread;

        /// <summary>
        /// 同期処理の有効状態
        /// </summary>
        protected bool SyncEnable;

        /// <summary>
        /// デバイスID取得中か
        /// </summary>
        private bool GettingDeviceID;

        /// <summary>
        /// ポートの設定(IPAddress)
        /// </summary>
        /// <param name="port">IPAddress</param>
        /// <returns></returns>
        public override bool SetPort(object port)
        {
            // Only an IPAddress is accepted; any other object returns false and leaves both Port
            // and the IP_ADDRESS parameter unchanged.
            if (port is IPAddress Ip) {
                // The parameter is written only when the address actually changes, so repeated
                // calls with the same address raise no parameter change.
                if (!port.Equals(Port)) {
                    Port = Ip;
                    Parameter.SetParameter(new JObject() {
                        { "key", "IP_ADDRESS" },
                        { "value", "[" + String.Join("][", Array.ConvertAll(Ip.GetAddressBytes(), o => { return o.ToString(); })) + "]" }
                    });
                }
                // The call returns true for any IPAddress, whether or not it differed from the
                // current Port.
                return true;
                
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// IPAddressの取得
        /// </summary>
        /// <returns>IPAddressを返します</returns>
        public override object GetPort()
        {
            return Port;
        }

        /// <summary>
        /// ソケットコマンドの処理
        /// </summary>
        /// <param name="command">ソケットコマンド</param>
        public override void ProcessSocketCommand(SocketCommand command)
        {
            //コマンド解釈
            //保持しているコマンド規定をすべてループ
            foreach(CommandInterpreter interpreter in CommandInterpreterList) {
                // Every interpreter sees every command, so if several interpreters recognise one
                // command, each of their results is processed in list order.
                if(interpreter != null) {
                    //コマンドを解釈
                    JObject result = interpreter.InterpreterCommand(command);
                    if(result != null) {
                        //解釈結果があった場合、後続コマンドの処理へ
                        ProcessInterpretedCommand(result);
                    }
                }
            }
        }

        /// <summary>
        /// コマンド生成
        /// </summary>
        /// <param name="json">実行内容</param>
        /// <returns>生成したコマンド</returns>
        protected virtual SocketCommand GenerateSocketCommand(JObject json)
        {
            SocketCommand command = new SocketCommand();
            // The first generator whose command carries non-null data wins. If none does, the new
            // SocketCommand created above is returned, and GetDeviceID detects that case by its
            // empty protcol.
            foreach(CommandGenerator gen in CommandGeneratorList) {
                if (gen != null) {
                    SocketCommand tempCommand = gen.GenerateCommand(json);

                    if (tempCommand != null) {
                        if (tempCommand.data != null) {
                            command = tempCommand;
                            break;
                        }
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// 解析するコマンドの処理
        /// </summary>
        /// <param name="interpretedCommand">解析結果</param>
        protected virtual void ProcessInterpretedCommand(JObject interpretedCommand)
        {
            // A missing or non-string "format" becomes "", which falls to the default branch and
            // is ignored.
            string commandType = JsonParser.ToObject<string>(interpretedCommand["format"]) ?? "";
            switch (commandType) {
                case "deviceid":
                    //デバイスID設定コマンドの場合
                    ProcessInterpretedDeviceIDCommand(interpretedCommand);
                    break;

                case "bulk":
                    //出力コマンドの場合
                    ProcessInterpretedBulkCommand(interpretedCommand["data"]?.ToObject<JObject>());
                    break;

                case "panel":
                    //パネルコマンドの場合
                    ProcessInterpretedPanelCommand(interpretedCommand["data"]?.ToObject<JObject>());
                    break;

                case "remote":
                    //リモートコマンドの場合
                    ProcessInterpretedRemoteCommand(interpretedCommand);
                    break;

                case "endiancheck":
                    //応答コマンドを試す結果
                    ProcessInterpretedEndianCheck(interpretedCommand["data"]?.ToObject<JObject>());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// デバイスID設定コマンドの処理
        /// </summary>
        /// <param name="interpretedCommand">解析結果</param>
        private void ProcessInterpretedDeviceIDCommand(JObject interpretedCommand)
        {
            // DeviceID取得完了を示すフラグをオフ
            GettingDeviceID = false;
            JArray parameters = JsonParser.ToObject<JArray>(interpretedCommand["params"]);
            // The reply's own "time" is used as the change time of every parameter; "now" is used
            // only when the reply has none.
            DateTimeOffset currentTime = JsonParser.ToObject<DateTimeOffset?>(interpretedCommand["time"]) ?? DateTimeOffset.Now;
            // A reply without "params" still drains the waiting callbacks below, reporting success
            // with no parameters changed.
            if(parameters == null) {
                parameters = new JArray();
            }

            foreach(JToken j in parameters) {
                if(j is JObject pram) {
                    if(pram != null) {
                        // Entries that are not objects, or that have no "key", are skipped. The
                        // value is stored as the raw token and may be null.
                        if(pram["key"]?.ToString() is string key) {
                            object value = pram["value"];

                            ChangedParameterModel model = new ChangedParameterModel() {
                                Key = key,
                                Value = value,
                                ChangeDatetime = currentTime,
                            };
                            Parameter.SetParameter(JsonParser.FromObject<JObject>(model) ?? new JObject());
                        }
                    }
                }
            }

            //コールバックがあるだけ呼び出し
            while(!DeviceIDCallbackList.IsEmpty) {
                // Every waiting callback gets the same success result, so one reply answers all
                // GetDeviceID calls queued since the last reply. Callbacks queued while this loop
                // runs are drained too.
                if(DeviceIDCallbackList.TryDequeue(out Action<bool,JObject> callback)) {
                    if(callback != null) {
                        callback(true,new JObject() { ["reason"] = 0 });
                    }
                }
            }
        }

        /// <summary>
        /// 出力中の進捗状況 取得
        /// </summary>
        public int OutputProgress {
            get { return _outputProgress; }
            // The setter is private, so progress changes only through progress messages from bulk
            // or panel replies.
            private set {
                // PropertyChanged is raised only on an actual change; repeated progress messages
                // with the same value raise nothing.
                if (_outputProgress == value) {
                    return;
                }

                _outputProgress = value;
                RaisePropertyChanged(nameof(OutputProgress));
            }
        }

        /// <summary>
        /// 出力コマンドの処理
        /// </summary>
        /// <param name="data">解析結果</param>
        private void ProcessInterpretedBulkCommand(JObject data)
        {
            if (data == null) {
                return;
            }

            string type = data["type"]?.ToObject<string>() ?? "";
            switch(type)
            {
                case "progress":
                {
                    //進捗状況確認の時
                    OutputProgress = data["parameter"]?.ToObject<int>() ?? 0;
                    // OutputID is the process id of the latest progress message, and it becomes
                    // empty when that message has no process id.
                    OutputID = data["processid"]?.ToObject<string>() ?? string.Empty;
                }
                break;

                case "result":
                {
                    //結果報告の時
                    if (OutputCallbackLists.TryRemove(key: data["processid"]?.ToObject<string>() ?? string.Empty, out var output)) {
                        if (output != null) {
                            // The output succeeds only if "parameter" is true; a missing parameter
                            // counts as failure, and the reason is always 0 for bulk replies.
                            output(data["parameter"]?.ToObject<bool>() ?? false, new JObject() { ["reason"] = 0 });
                        }
                    }
                }
                break;

                default:
                    break;
            }
        }

        /// <summary>
        /// パネルコマンドの処理
        /// </summary>
        /// <param name="data">解析結果</param>
        private void ProcessInterpretedPanelCommand(JObject data)
        {
            if (data == null) {
                return;
            }

            string type = data["type"]?.ToObject<string>() ?? "";
            switch(type)
            {
                case "progress":
                {
                    //進捗状況確認の時
                    OutputProgress = data["parameter"]?.ToObject<int>() ?? 0;
                    // Panel progress updates the same OutputProgress and OutputID fields as bulk
                    // progress.
                    OutputID = data["processid"]?.ToObject<string>() ?? string.Empty;
                }
                break;

                case "result":
                {
                    //結果報告の時
                    if (OutputCallbackLists.TryRemove(key: data["processid"]?.ToObject<string>() ?? string.Empty, out var output)) {
                        if (output != null) {
                            // Unlike bulk results, a panel result passes the printer's "status" on
                            // as the reason, with 0 when there is none.
                            output(data["parameter"]?.ToObject<bool>() ?? false, new JObject() { ["reason"] = data["status"]?.ToObject<int>() ?? 0 });
                        }
                    }
                }
                break;

                default:
                    break;
            }
        }

        /// <summary>
        /// リモートコマンドの処理
        /// </summary>
        /// <param name="interpretedCommand">解析結果</param>
        private void ProcessInterpretedRemoteCommand(JObject interpretedCommand)
        {
            //リモートコマンドの結果がある場合

            if (interpretedCommand.ContainsKey("param")) {
                if (interpretedCommand["param"] is JObject param) {
                    if(param != null) {
                        // A reply is dropped unless "param" is an object and "time" parses as a
                        // date and time; the parsed time itself is not used further.
                        if(DateTimeOffset.TryParse(interpretedCommand["time"]?.ToString() ?? string.Empty,out DateTimeOffset received)) {
                            JObject json = new JObject();
                            // The entries of "param" are copied into a fresh object that is handed
                            // to every callback for this operation.
                            foreach (KeyValuePair<string, JToken> item in param) {
                                json.Add(item.Key, item.Value);
                            }

                            if(interpretedCommand.ContainsKey("operation")) {
                                string operation = JsonParser.ToObject<string>(interpretedCommand["operation"]);
                                // "operation" must equal the argument "key" that RemoteCommand
                                // registered, for example "GET_CERTIFY_SERVICEMODE". The whole
                                // list is removed at once, so each callback fires only once and
                                // later replies with that key find nothing until RemoteCommand
                                // registers again.
                                if((operation is string) && RemoteCommandCallbackDictionary.TryRemove(operation,out List<Action<bool,JObject>> list)) {
                                    list.ForEach(callback => {
                                        // The callbacks always get success here. "value" holds the
                                        // copied parameters, or an empty string when "param" was
                                        // empty, so readers must test for a JObject, as
                                        // InvokeGetSVModeProtect does.
                                        callback(true, new JObject() { ["reason"] = 0, ["value"] = json.Count > 0 ? json : string.Empty });
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 応答コマンドの処理
        /// </summary>
        /// <param name="data">応答結果</param>
        private void ProcessInterpretedEndianCheck(JObject data)
        {
            if(data == null) {
                return;
            }

            // Both flags are parsed from their text form, so a missing or non-boolean entry leaves
            // the byte order as it was.
            if(!bool.TryParse(data["result"]?.ToString(), out var result)) {
                return;
            }

            if(!result) {
                return;
            }

            if(!bool.TryParse(data["isLittle"]?.ToString(), out var isLittle)) {
                return;
            }

            // The new byte order is used by every later RemoteCommand, ReqUpdateMode and ReqReboot
            // call through the "isLittle" field.
            isLittleEndian = isLittle;
        }

        /// <summary>
        /// 操作を要求
        /// </summary>
        /// <param name="json">要求の内容</param>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns>結果</returns>
        public override bool Request(JObject json, Action<bool, JObject> callback)
        {
            //未接続では未対応
            if (ConnectionStatus == PrinterConnectStatusEnum.NotConnected) {
                Task.Run(() => {
                    Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -2 });
                });
                return false;
            }

            RequestJsonModel model = JsonParser.ToObject<RequestJsonModel>(json);
            if(model == null) {
                Task.Run(() => {
                    Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }

            //要求の種別ごとに処理
            switch (model.Key) {
                case RequestJsonModel.REQUEST_KEYS.SYSTEM:
                    return RequestSystemParameter(model.Value, callback);

                case RequestJsonModel.REQUEST_KEYS.COMMAND:
                    return RequestCommandParameter(model.Value, callback);

                case RequestJsonModel.REQUEST_KEYS.D2CSTATUS:
                    return RequestD2CParameter(model.Value, callback);

                case RequestJsonModel.REQUEST_KEYS.NOTIFICATION:
                    return RequestNotificationParameter(model.Value, callback);

                default:
                    // Keys not handled here are passed to the base implementation, which receives
                    // the original JSON rather than the parsed model.
                    return base.Request(json, callback);
            }
        }

        /// <summary>
        /// システム情報の要求に対する処理
        /// </summary>
        /// <param name="json">json内容</param>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns>要求に対する処理が可能か</returns>
        protected virtual bool RequestSystemParameter(JObject json, Action<bool, JObject> callback)
        {
            //システム情報要求、処理分け
            string type = json["type"]?.ToString() ?? "";
            // A missing "type" becomes "" and is answered as invalid with reason -1.
            switch (type) {
                case "Initialize":
                    //プリンターの情報を収集
                    return Initialize(callback);

                case "Finalize":
                    return Finalize(callback);

                case "Sync":
                    //データベースと同期
                    return Sync(callback);

                case "SVMODE_PROTECT":
                    //サービスモードスライド防止
                    return SVModeProtect(json, callback);

                case "Progress":
                    return Progress(callback);

                default:
                    return InvalidParams(callback);
            }

            //無効な要求の応答
            static bool InvalidParams(Action<bool, JObject> callback)
            {
                // This local function and its copies in the other dispatchers report a failure
                // from a pool task after about a millisecond, so the callback is never invoked
                // inside the Request call.
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns>可能か</returns>
        protected virtual bool Initialize(Action<bool, JObject> callback)
        {
            // Printer parameters are initialised once per instance. Finalize does not clear the
            // flag, so a later Initialize skips this step, while the D2C setup below runs on every
            // call.
            if (!PrinterParameterUpdated) {
                //プリンターパラメータの初期化処理の実行
                Parameter.Initialize();

                //初期化状態を設定
                PrinterParameterUpdated = true;
            }

            //D2Cクラスの初期化処理
            if (null != d2CDiagnostician) {
                d2CDiagnostician.InitializeD2CClass(ConnectionSettings);
            }

            // Initialize answers synchronously, before returning true.
            if (callback != null) {
                callback(true, new JObject() { ["reason"] = 0 });
            }
            return true;
        }

        /// <summary>
        /// ポートとの接続を終了する
        /// </summary>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns>開始できたか</returns>
        protected virtual bool Finalize(Action<bool, JObject> callback)
        {
            //同期スレッド終了
            bool result = SyncEnd(out var task);

            // The D2C class is finalised at once, without waiting for the sync loop to stop.
            if (d2CDiagnostician != null) {
                d2CDiagnostician.FinalizeD2CClass();
            }

            // The callback waits for the sync loop to stop. Reason 3 is used when the stop task
            // yields false.
            Task.Run(async() => {
                if(await task) {
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                }
                else {
                    callback?.Invoke(false, new JObject() { ["reason"] = 3 });
                }
            });

            // SyncEnd always returns true, so Finalize reports true here whatever the later
            // callback reports.
            return result;
        }

        /// <summary>
        /// 同期を要求
        /// </summary>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns>開始できたか</returns>
        protected virtual bool Sync(Action<bool, JObject> callback)
        {
            //同期スレッド開始
            bool result = SyncStart(out var task);

            // Success or failure follows the first device-ID result of the sync loop; see
            // SyncWait.
            Task.Run(async() => {
                if(await task) {
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                }
                else {
                    callback?.Invoke(false, new JObject() { ["reason"] = 3 });
                }
            });

            return result;
        }

        /// <summary>
        /// サービスモードスライド防止
        /// </summary>
        /// <param name="json">内容</param>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns></returns>
        protected virtual bool SVModeProtect(JObject json, Action<bool, JObject> callback)
        {
            //リクエスト情報分割
            JObject argument = json["argument"] as JObject;
            // Without an "argument" object holding an integer "term" and a boolean "enable",
            // nothing starts and the callback is not invoked, yet the method still returns true.
            if (argument != null && argument is JObject) {
                if (argument.ContainsKey("term") && (JsonParser.ToObject<int?>(argument["term"]) is int term)) {
                    if (argument.ContainsKey("enable") && (JsonParser.ToObject<bool?>(argument["enable"]) is bool enable)) {
                        // Storing the new task in ExecSVModeProtectTask is how earlier runs learn
                        // they have been replaced; each run compares the field with the task it
                        // captured and returns once they differ.
                        ExecSVModeProtectTask = Task.Run(async () => {
                            Task myTask = ExecSVModeProtectTask;
                            DateTimeOffset startTime = DateTimeOffset.Now;
                            // Stays null until a state query succeeds. A null or true value makes
                            // the release loop below send a release after the term ends.
                            bool? currentSVModeProtect = null;

                            // 指定時間以上、スライド防止指定を確認する
                            while (DateTimeOffset.Now.Subtract(startTime).TotalMinutes < term) {
                                // 別のバックグラウンド処理が流れていたらすぐに終了する
                                if (myTask != ExecSVModeProtectTask) {
                                    return;
                                }

                                // サービスモードスライド防止設定を確認
                                bool? result;
                                // InvokeGetSVModeProtect gives null when no usable reply came
                                // within about 10 seconds; that pass then skips the pause and
                                // queries again.
                                if ((result = await InvokeGetSVModeProtect()) is bool currentEnable) {
                                    currentSVModeProtect = currentEnable;

                                    // 必要な場合に限りサービスモードスライド防止を「する/しない」設定に合わせる
                                    bool changed = false;
                                    // The set command is sent only when the printer's state
                                    // differs from the requested one, so a matching printer
                                    // receives only queries.
                                    if (currentSVModeProtect != enable) {
                                        changed = (await InvokeSetSVModeProtect(enable)) ?? false;
                                    }

                                    // 変更できなくても、設定値が合致していれば問題ない
                                    if (changed || currentSVModeProtect == enable) {
                                        // The callback is cleared after it runs, so the caller
                                        // hears success once, at the first check where the printer
                                        // matches. A request that never matches gets no callback.
                                        if (callback != null) {
                                            callback(true, new JObject() { ["reason"] = 0 });
                                            callback = null;
                                        }
                                    }
                                    await Task.Delay(10000);
                                }
                            }

                            // 最後に確認した設定値が解除でなければ、スライド防止解除を送信する。
                            while (currentSVModeProtect != false) {
                                // 別のバックグラウンド処理が流れていたらすぐに終了する
                                if (myTask != ExecSVModeProtectTask) {
                                    return;
                                }

                                // スライド防止解除を送信
                                bool? result;
                                if ((result = await InvokeSetSVModeProtect(false)) is bool currentEnable) {
                                    // A true result here means the release command was answered,
                                    // not that the printer reported the protection as off.
                                    if (currentEnable) {
                                        break;
                                    }
                                }
                            }
                        });
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// サービスモードスライド防止状態の確認リモートコマンドを生成する
        /// </summary>
        /// <returns>サービスモードスライド防止状態の確認リモートコマンド</returns>
        private JObject GenerateGetSVModeCommand()
        {
            // argument.key=GET_CERTIFY_SERVICEMODE, value = {}
            return new JObject() {
                {
                    "type", "REMOTE_COMMAND"
                }, { 
                    "argument", new JObject() {
                        {"key", "GET_CERTIFY_SERVICEMODE"},
                        {"value", new JObject() { } }
                    }
                }
            };
        }

        /// <summary>
        /// サービスモードスライド防止状態の設定リモートコマンドを生成する
        /// </summary>
        /// <param name="enable">true：サービスモードスライド防止 false：サービスモードスライド防止解除</param>
        /// <returns>サービスモードスライド防止状態の設定リモートコマンド</returns>
        private JObject GenerateSetSVModeCommand(bool enable)
        {
            // argument.key=SET_CERTIFY_SERVICEMODE, value.enable=enable
            return new JObject() {
                {
                    "type", "REMOTE_COMMAND"
                },
                {
                    "argument", new JObject() {
                        {"key", "SET_CERTIFY_SERVICEMODE"},
                        {"value", new JObject() {
                            {"enable", enable}
                        } }
                    }
                }
            };
        }

        /// <summary>
        /// ポートを指定して、サービスモードスライド防止状態の確認リモートコマンドを送信する
        /// </summary>
        /// <returns>取得できた場合、true：サービスモードスライド防止 false：サービスモードスライド防止解除</returns>
        private async Task<bool?> InvokeGetSVModeProtect()
        {
            // サービスモードスライド防止の確認リモートコマンド送信
            bool getProcessed = false;
            bool bResult = false;
            JObject resultObj = new JObject();
            // The reply comes back through the remote-command callback list under the key
            // GET_CERTIFY_SERVICEMODE. If enqueuing fails, RemoteCommand calls back at once with
            // false, and this method returns null.
            this.RemoteCommand(GenerateGetSVModeCommand(),
                (bool b, JObject jObj) => {
                    getProcessed = true;
                    bResult = b;
                    resultObj = jObj;
                });

            // リモートコマンドの結果を待機
            int getCount = 1000;
            // The counter allows 1001 waits of 10 ms (1000 down to 0, then -1 ends the loop), so
            // the wait gives up after roughly 10 seconds.
            while (!getProcessed) {
                if (getCount-- < 0) {
                    break;
                }
                await Task.Delay(10);
            }

            // 受信したリモートコマンドの結果よりenableを返却する
            if (bResult) {
                if ((resultObj["value"] as JObject) is JObject value) {
                    if (value.ContainsKey("enable") && (value["enable"] != null)) {
                        if (bool.TryParse(value["enable"]?.ToString(), out bool result)) {
                            // サービスモードスライド防止状態を返却(成功：true | false)
                            return result;
                        }
                    }
                }
            }
            // リモートコマンドの結果より、サービスモードスライド防止状態の確認できず(失敗：null)
            return null;
        }

        /// <summary>
        /// ポートを指定して、サービスモードスライド防止状態の設定リモートコマンドを送信する
        /// </summary>
        /// <param name="enable">true：サービスモードスライド防止 false：サービスモードスライド防止解除</param>
        /// <returns>取得できた場合、true：サービスモードスライド防止した/できた false：サービスモードスライド防止解除できた</returns>
        private async Task<bool?> InvokeSetSVModeProtect(bool enable)
        {
            // サービスモードスライド防止の設定リモートコマンド送信
            bool processed = false;
            bool svModeResult = false;
            JObject svModeResultJObj = new JObject();
            // Both outcomes come from the remote-command callback: true once
            // ProcessInterpretedRemoteCommand answers the SET_CERTIFY_SERVICEMODE key, false when
            // RemoteCommand cannot enqueue the command.
            this.RemoteCommand(GenerateSetSVModeCommand(enable),
                (bool b, JObject jObj) => {
                    processed = true;
                    svModeResult = b;
                    svModeResultJObj = jObj;
                });

            // リモートコマンドの結果を待機
            int setCount = 1000;
            // The same wait of about 10 seconds as InvokeGetSVModeProtect. Here a timeout returns
            // null directly instead of breaking out of the loop.
            while (!processed) {
                if (setCount-- < 0) {
                    // 成功/失敗が応答結果から利用できない(失敗：null)
                    return null;
                }
                await Task.Delay(10);
            }

            // サービスモードスライド防止状態を返却(成功：true | false)
            return svModeResult;
        }

        /// <summary>
        /// プリンターのステータス情報以外の同期を開始する処理
        /// </summary>
        /// <param name="taskStatus">処理状態</param>
        /// <returns>結果</returns>
        protected virtual bool SyncStart(out Task<bool> taskStatus)
        {
            taskStatus = Task.Run<bool>(async () => {
                // A new loop is started only when sync is off. The wait for the previous
                // SyncThread to finish keeps two polling loops from running together after a quick
                // Finalize and Sync.
                if(!SyncEnable) {
                    //前の処理待ち
                    await SyncCheck();

                    SyncEnable = true;
                    SyncCommand();
                }

                // When sync was already running, this returns whatever the running loop last
                // stored, as soon as its first reply has arrived.
                return await SyncWait();
            });

            // The result only says the start task was queued; the outcome comes from taskStatus.
            return true;
        }

        /// <summary>
        /// プリンターのステータス情報以外の同期を停止する処理
        /// </summary>
        /// <param name="taskStatus">処理状態</param>
        /// <returns>結果</returns>
        protected virtual bool SyncEnd(out Task<bool> taskStatus)
        {
            taskStatus = Task.Run<bool>(async () => {
                if (SyncEnable) {
                    // Clearing the flag lets the polling loop finish once it wakes from its
                    // current 5-second pause, so the wait below can take up to about 5 seconds.
                    SyncEnable = false;
                }

                while (SyncThread != null && !SyncThread.IsCompleted && !SyncThread.IsCanceled && !SyncThread.IsFaulted) {
                    await Task.Delay(100);
                }

                // Task.IsCompleted is also true for faulted and cancelled tasks, so once the wait
                // above ends this yields true.
                return SyncThread == null || SyncThread.IsCompleted;
            });

            return true;
        }

        /// <summary>
        /// スレッド停止チェック
        /// </summary>
        /// <returns></returns>
        protected virtual async Task SyncCheck()
        {
            //若干余裕を持って終了を待つ
            if (SyncThread != null) {
                // This wait has no time limit; it returns only when the earlier polling loop has
                // finished.
                while (!SyncThread.IsCompleted) {
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// 同期処理 コマンド作成
        /// </summary>
        protected virtual void SyncCommand()
        {
            // getted is reset before each thread starts, but not for each poll, so SyncWait
            // returns after the first reply of this loop and later polls only update deviceidResult.
            getted = false;
            //非同期動作
            SyncThread = Task.Run(async () => {
                // The short delay comes before the first poll. SyncEnable is already true when
                // this starts, because SyncStart sets it first.
                await Task.Delay(10);

                //終了状態もするまでループ
                while (SyncEnable) {
                    // 前回の応答が届かなくても毎回コマンドを送信する
                    GettingDeviceID = false;
                    GetDeviceID(new JObject(), (result, details) => {
                        //本当はここに来る前に答えがあることを保障して処理してほしいが…
                        deviceidResult = result;
                        getted = true;
                    });

                    // Polls are sent about every 5 seconds, whether or not the previous one was
                    // answered.
                    await Task.Delay(5000);
                }
            });
        }

        //結果仮置
        private bool deviceidResult;

        //取得したか
        private bool getted;

        /// <summary>
        /// 結果の取得確認
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<bool> SyncWait()
        {
            // The wait checks every 100 ms and has no timeout, so Sync's callback fires only after
            // a device-ID reply arrives.
            while (!getted) {
                await Task.Delay(100);
            }

            return deviceidResult;
        }

        /// <summary>
        /// 進捗状態確認
        /// </summary>
        /// <param name="callback">結果確認用の処理</param>
        /// <returns></returns>
        protected virtual bool Progress(Action<bool, JObject> callback)
        {
            if (callback != null) {
                // The progress is the last value set by a bulk or panel progress message, or 0
                // before the first one.
                callback(true, new JObject() {
                    ["reason"] = 0,
                    ["progress"] = OutputProgress
                });
            }
            return true;
        }

        /// <summary>
        /// コマンドに対して 要求を発行
        /// </summary>
        /// <param name="json">要求の内容</param>
        /// <param name="callback">結果を返す処理</param>
        /// <returns></returns>
        protected virtual bool RequestCommandParameter(JObject json, Action<bool, JObject> callback)
        {
            // The type selects how the request body is read. GetDeviceID ignores its JSON,
            // OutputData needs "protocol" and "data", and RemoteCommand needs "argument".
            string type = json["type"]?.ToString() ?? "";
            switch (type) {
                case "DEVICE_ID":
                    //デバイスID取得要求
                    return GetDeviceID(json, callback);
                case "OUTPUT_DATA":
                    //データ出力コマンド
                    return OutputData(json, callback);
                case "REMOTE_COMMAND":
                    //リモートコマンド
                    return RemoteCommand(json, callback);

                default:
                    //無効な処理
                    return InvalidParams(callback);
            }

            //無効な要求の応答
            static bool InvalidParams(Action<bool, JObject> callback)
            {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }

        /// <summary>
        /// デバイスID取得要求
        /// </summary>
        /// <param name="json">要求の内容</param>
        /// <param name="callback">結果を返す処理</param>
        /// <returns>発行可能か</returns>
        protected virtual bool GetDeviceID(JObject json, Action<bool, JObject> callback)
        {
            //初回の処理要求のみ処理、2つ目以降はキューにコールバックをエンキュー
            if (!GettingDeviceID) {
                GettingDeviceID = true;

                //JSON作成
                CommandObjectModel model = new CommandObjectModel();
                model.Key = CommandObjectModel.COMMAND_OPERATION_KEYS.DEVICE_ID;
                model.Value = new JObject();

                // The command body holds the DEVICE_ID operation with an empty value, serialised
                // from CommandObjectModel.
                JObject argument = new JObject(JsonParser.FromObject<JObject>(model) ?? new JObject());
                SocketCommand command = GenerateSocketCommand(argument);
                // An empty protcol means no generator produced a command. The flag is cleared so
                // the next call tries again, and reason 2 marks this case.
                if (command.protcol == string.Empty) {
                    GettingDeviceID = false;
                    Task.Run(async () => {
                        await Task.Delay(1);
                        callback?.Invoke(false, new JObject() { ["reason"] = 2 });
                    });
                    return false;
                }

                //コマンド要求
                if (!enqueue(command)) {
                    GettingDeviceID = false;
                    Task.Run(async () => {
                        await Task.Delay(1);
                        callback?.Invoke(false, new JObject() { ["reason"] = 1 });
                    });
                    return false;
                }
            }

            //コマンドのコールバック結果が到達する結果を保持
            if (callback != null) {
                DeviceIDCallbackList.Enqueue(callback);
            }

            return true;
        }

        /// <summary>
        /// データ出力指示
        /// </summary>
        /// <param name="json">要求の内容</param>
        /// <param name="callback">結果を返す処理</param>
        /// <returns>発行可能か</returns>
        protected virtual bool OutputData(JObject json, Action<bool, JObject> callback)
        {
            //引数足りない
            if (null == json["protocol"] || null == json["data"]) {
                // Reason -1 is given when "protocol" or "data" is missing.
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }

            SocketCommand command = new SocketCommand() { protcol = json["protocol"].ToString(), data = json["data"] };
            // The data's "id" is both the key for the callback and the process id the printer
            // echoes in progress and result messages. Without an id, the "" key is used.
            string key = json["data"]?["id"]?.ToObject<string>() ?? string.Empty;
            // Only one output per id may be waiting. A second request with the same id, or a
            // second request without an id, is refused with reason -1 until the first is answered.
            if(!OutputCallbackLists.TryAdd(key, callback)) {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }

            if (enqueue(command)) {
                return true;
            }
            else {
                // The callback registration is removed when enqueuing fails, so the same id can be
                // sent again at once.
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = 1 });
                });
                OutputCallbackLists.TryRemove(key, out var output);
                return false;
            }
        }

        /// <summary>
        /// リモートコマンドの発行
        /// </summary>
        /// <param name="json">要求の内容</param>
        /// <param name="callback">結果を返す処理</param>
        /// <returns>発行可能か</returns>
        protected virtual bool RemoteCommand(JObject json, Action<bool, JObject> callback)
        {
            //JSON作成
            JObject argument = json["argument"] as JObject;
            // An "argument" object with a "key" is sent through the generators as a REMOTE_COMMAND
            // operation; anything else is read as a plain command name below.
            if (argument != null && argument["key"] != null) {
                // The current byte order is written into the caller's argument object. An argument
                // that already holds "isLittle" makes JObject.Add throw, so each call needs a
                // fresh argument object.
                argument.Add("isLittle", isLittleEndian);
                CommandObjectModel model = new CommandObjectModel();
                model.Key = CommandObjectModel.COMMAND_OPERATION_KEYS.REMOTE_COMMAND;
                model.Value = argument;

                JObject message = new JObject(JsonParser.FromObject<JObject>(model) ?? new JObject());

                //コマンド要求
                if (!enqueue(GenerateSocketCommand(message))) {
                    // Reason -3 marks an enqueue failure here, and the callback is not registered,
                    // so no later reply can reach it.
                    Task.Run(async () => {
                        await Task.Delay(1);
                        callback?.Invoke(false, new JObject() { ["reason"] = -3 });
                    });
                    return false;
                }

                //コマンドのコールバック結果リストに保管
                string key = argument["key"]?.ToString() ?? string.Empty;
                // The callback is registered under the argument key, which the reply's "operation"
                // must match. Concurrent requests with the same key share the first reply with
                // that key.
                if (callback != null) {
                    // A new list is stored on every registration, so a list being answered is
                    // never modified.
                    RemoteCommandCallbackDictionary.AddOrUpdate(key,
                        _ => new List<Action<bool, JObject>>() { callback },
                        (_, list) => new List<Action<bool, JObject>>(list) { callback });
                }
            }
            else {
                // A plain string argument selects REQ_UPDATE_MODE or REQ_REBOOT. An object
                // argument without a key becomes JSON text here, which matches neither and is
                // refused with reason -1.
                switch(json["argument"]?.ToString() ?? "") {
                    case "REQ_UPDATE_MODE":
                        ReqUpdateMode(callback);
                        break;
                    case "REQ_REBOOT":
                        ReqReboot(callback);
                        break;
                    default:
                        Task.Run(async () => {
                            await Task.Delay(1);
                            callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                        });
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// REQ_UPDATE_MODEのリモートコマンド
        /// </summary>
        /// <param name="callback">結果を返す処理</param>
        protected virtual void ReqUpdateMode(Action<bool, JObject> callback)
        {
            // This command is built directly, not through the generator list, and carries the
            // current byte order and an empty argument.
            SocketCommand cmd = new SocketCommand() { 
                protcol = "remote",
                data = new JObject() {
                    {"isLittle",isLittleEndian},
                    {"type", "REQ" },
                    {"cmd", Library.RemoteCommand.UPDATE_MODE },
                    {"argument", Array.Empty<byte>() }
                }
            };

            //ソケットにコマンドを送る要求
            if (!enqueue(cmd)) {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = 1 });
                });
            }
            else {
                // Success is reported as soon as the command is queued. No reply from the printer
                // is awaited, and none is matched to this callback.
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                });
            }
        }

        /// <summary>
        /// REQ_REBOOTのリモートコマンド
        /// </summary>
        /// <param name="callback">結果を返す処理</param>
        protected virtual void ReqReboot(Action<bool, JObject> callback)
        {
            // Built the same way as the update-mode request, but with the restart command; success
            // likewise means only that the command was queued.
            SocketCommand cmd = new SocketCommand() { 
                protcol = "remote",
                data = new JObject() {
                    {"isLittle",isLittleEndian},
                    {"type", "REQ" },
                    {"cmd", Library.RemoteCommand.RESTART },
                    {"argument", Array.Empty<byte>() }
                }
            };

            //ソケットにコマンドを送る要求
            if (!enqueue(cmd)) {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = 1 });
                });
            }
            else {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                });
            }
        }

        //リクエスト要求を受けた際のD2C処理。
        protected virtual bool RequestD2CParameter(JObject json, Action<bool, JObject> callback)
        {
            // Only one request type is handled; any other type, or a missing "type", is refused
            // with reason -1.
            switch (json["type"]?.ToString() ?? "") {
                case "D2CDiagnosticianRequest":
                    return RequestD2CDiagnosticianRequest(json, callback);
                default:
                    //無効な処理
                    return InvalidParams(callback);
            }

            //無効な要求の応答
            static bool InvalidParams(Action<bool, JObject> callback)
            {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }

        //診断情報送信開始をD2Cクラスに要求する
        protected virtual bool RequestD2CDiagnosticianRequest(JObject json, Action<bool, JObject> callback)
        {
            JObject argument = json["argument"] as JObject;
            // The argument must deserialise into D2CDiagnosticianObjectModel; otherwise the
            // request is refused at once with reason -1.
            if (null != argument && null != JsonParser.ToObject<D2CDiagnosticianObjectModel>(argument)) {
                Task.Run(async () => {
                    // With no D2C diagnostician, an empty object stands in for its answer, so its
                    // missing "result" makes the request fail with reason 2.
                    bool? result = JsonParser.ToObject<bool?>((await (d2CDiagnostician?.Request(argument) ?? Task.Run(() => { return new JObject(); })))
                    ["result"]);
                    // Only an explicit true "result" counts as success; false, null or a missing
                    // value all report reason 2.
                    if (true == result) {
                        callback?.Invoke(true, new JObject() { ["reason"] = 0 });
                    }
                    else {
                        callback?.Invoke(false, new JObject() { ["reason"] = 2 });
                    }
                });
                // The method returns true once the argument is valid, before the diagnostician has
                // answered; the outcome arrives later through the callback.
                return true;
            }
            else {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }

        /// <summary>
        /// Routes notification requests. Only the NotificationDiagnosticianRequest type is handled,
        /// and any other type is refused with reason -1.
        /// </summary>
        protected virtual bool RequestNotificationParameter(JObject json, Action<bool, JObject> callback)
        {
            switch (json["type"]?.ToString() ?? "") {
                case "NotificationDiagnosticianRequest":
                    return RequestNotificationDiagnosticianRequest(json, callback);
                default:
                    //無効な処理
                    return InvalidParams(callback);
            }

            //無効な要求の応答
            static bool InvalidParams(Action<bool, JObject> callback)
            {
                Task.Run(async () => {
                    await Task.Delay(1);
                    callback?.Invoke(false, new JObject() { ["reason"] = -1 });
                });
                return false;
            }
        }

        /// <summary>
        /// Validates the argument against NotificationDiagnosticianObjectModel and passes it to the
        /// notification diagnostician. Unlike the D2C path, the callback runs synchronously, before
        /// this method returns.
        /// </summary>
        protected virtual bool RequestNotificationDiagnosticianRequest(JObject json, Action<bool, JObject> callback)
        {
            JObject argument = json["argument"] as JObject;
            if (argument != null && null != JsonParser.ToObject<NotificationDiagnosticianObjectModel>(argument)) {
                // A missing diagnostician counts the same as a refused request: reason 2, while
                // the method still returns true because the argument was valid.
                if (notificationDiagnostician?.Request(argument) ?? false) {
                    if (callback != null) {
                        callback(true, new JObject() { ["reason"] = 0 });
                    }
                }
                else {
                    if (callback != null) {
                        callback(false, new JObject() { ["reason"] = 2 });
                    }
                }
                return true;
            }
            else {
                if (callback != null) {
                    callback(false, new JObject() { ["reason"] = -1 });
                }
                return false;
            }
        }
    }
}

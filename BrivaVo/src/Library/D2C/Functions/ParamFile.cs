/*
 * Builds a parameter-file upload from the printer's parameter JSON and sends it through the
 * injected request delegate, both on a 24-hour schedule and 10 seconds after the UI state reports
 * ejection. Initialize starts a background task that waits out the connecting display state, then
 * uploads at once if auto-connect is set and the printer is connected; otherwise it sets
 * sendRequest, so a later switch to auto-connect in ExecuteConnectionSettingsChanged sends the
 * file. ExecutePeriodicProcess compares the hours since lastUpdateTime with periodicInterval, and
 * drops the interval to 1 hour while the printer is disconnected. sendingFlag keeps periodic and
 * setting-change uploads from overlapping, and every upload first refreshes all parameters and
 * history through the injected function.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;
using System;
using System.Threading.Tasks;

namespace BrivaVo.Library.D2C.Functions
{
    /// <summary>
    /// PF アップロード用関数クラス
    /// </summary>
    internal class ParamFile : ID2CFunctions
    {
        /// <summary>
        /// PF アップロードに使用する JSON を格納するクラス
        /// </summary>
        [JsonObject("paramfileclass")]
        class ParamFileClass
        {
            /// <summary>
            /// 機器ID
            /// 機器情報配信処理に送る時に機研かされるので、空文字を入れておく。
            /// </summary>
            [JsonProperty("machineid")]
            public string Machineid = string.Empty;

            /// <summary>
            /// アップロード時刻
            /// </summary>
            [JsonProperty("uploaddatetime")]
            public DateTimeOffset UploadDateTime = DateTimeOffset.Now;

            /// <summary>
            /// フォーマットバージョン
            /// </summary>
            [JsonProperty("formatversion")]
            public string FormatVersion = string.Empty;

            /// <summary>
            /// PF 内容を格納する JSON
            /// </summary>
            [JsonProperty("parameterbody")]
            public string ParameterBody = string.Empty;
        }

        /// <summary>
        /// 機器ID取得関数
        /// </summary>
        private readonly Func<string> Machineid;

        /// <summary>
        /// お客様POST送信関数
        /// </summary>
        private readonly Func<JObject?, Task<JObject?>> Request;

        /// <summary>
        /// 全パラ＆全履歴パラ取得関数
        /// </summary>
        private readonly Func<Task<bool>> GetAllParamAndHistoryParamFunc;

        /// <summary>
        /// パラメータファイル
        /// </summary>
        private readonly PrinterParameter parameter;
 
        /// <summary>
        /// 最終PF定期送信日時
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;

        /// <summary>
        /// プリンタ接続設定
        /// </summary>
        private PrinterConnectSettingsEnum printerConnectionSetting;

        /// <summary>
        /// 定期PF送信フラグ
        /// </summary>
        private bool sendRequest;

        /// <summary>
        /// プリンタ表示状態取得関数
        /// </summary>
        private readonly Func<PrinterDisplayStatusEnum> DisplayStatus;

        /// <summary>
        /// プリンタ接続状態取得関数
        /// </summary>
        private readonly Func<PrinterConnectStatusEnum> printerConnectionStatus;

        /// <summary>
        /// 定常通信間隔
        /// </summary>
        private int periodicInterval = 24;

        /// <summary>
        /// ログファイルオブジェクト
        /// </summary>
        private readonly Log _log;

        /// <summary>
        /// 現在の定常処理を止めて送信する時に使用するフラグ
        /// </summary>
        private bool sendingFlag = false;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="machineid">機器ID</param>
        /// <param name="request">POST送信関数</param>
        /// <param name="parameter">パラメータファイル</param>
        /// <param name="log">ログファイル</param>
        public ParamFile(Func<string> machineid, Func<JObject?, Task<JObject?>> request, Func<Task<bool>> allParamAndHistoryParamFunc, PrinterParameter parameter, Func<PrinterDisplayStatusEnum> displayStatus, Func<PrinterConnectStatusEnum> connectStatus, Log log)
        {
            // The constructor only stores the delegates; they are invoked on each check, so
            // connection and display status are always read live rather than captured here.
            this.Machineid = machineid;
            this.Request = request;
            this.GetAllParamAndHistoryParamFunc = allParamAndHistoryParamFunc;
            this.parameter = parameter;
            this.DisplayStatus = displayStatus;
            this.printerConnectionStatus = connectStatus;
            this._log = log;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_">正しい値がセットされているか確認するためローカルのPFやPDFを利用する神レイファイル（使っていない）</param>
        /// <param name="connectionSetting">プリンタ接続設定値</param>
        /// <returns></returns>
        public Task Initialize(ILocalResourceAccessor _, PrinterConnectSettingsEnum connectionSetting)
        {
            // The setting is stored before the background task starts because that task reads the
            // field only after its wait loop, so a later ExecuteConnectionSettingsChanged call
            // during the wait is honoured.
            this.printerConnectionSetting = connectionSetting;

            // PF 定常処理
            Task.Run(async () =>
            {
                // 接続導線中は待機
                do
                {
                    // As a do-while, at least one 1-second delay always happens before the first
                    // status check, even when the display is not in the connecting state.
                    await Task.Delay(1000);
                }
                while (this.DisplayStatus() == PrinterDisplayStatusEnum.CONNECTING);

                // This first upload does not touch lastUpdateTime, so the periodic 24-hour count
                // still runs from construction.
                if ((this.printerConnectionSetting == PrinterConnectSettingsEnum.AUTO_CONNECT) &&
                    (this.printerConnectionStatus() == PrinterConnectStatusEnum.CONNECT))
                {
                    // 初回は即時アップロードする
                    await this.UploadParamFile(DateTimeOffset.Now, "periodic");
                }
                else
                {
                    // Once set, each later change to auto-connect while connected triggers an
                    // upload in ExecuteConnectionSettingsChanged, subject to sendingFlag.
                    sendRequest = true;
                }
            });

            // Returns at once; the background task is not awaited, so the caller neither waits for
            // the first upload nor sees its exceptions.
            return Task.CompletedTask;
        }

        /// <summary>
        /// 定期更新処理を実行する
        /// </summary>
        public async Task ExecutePeriodicProcess()
        {
            // Example: with periodicInterval 24 and 25.5 hours since lastUpdateTime, the block
            // runs. After a disconnected pass sets the interval to 1 without moving
            // lastUpdateTime, every later call re-enters until a connected upload resets both.
            if (this.periodicInterval <= DateTimeOffset.Now.Subtract(this.lastUpdateTime).TotalHours)
            {
                // Read once so the condition and the else branch below judge the same connection
                // state.
                PrinterConnectStatusEnum connectStatus = printerConnectionStatus();
                if (this.printerConnectionSetting == PrinterConnectSettingsEnum.AUTO_CONNECT &&
                    connectStatus == PrinterConnectStatusEnum.CONNECT)
                {
                    // Skipping leaves lastUpdateTime unchanged, so the next periodic call finds
                    // the upload still due and tries again.
                    if (this.sendingFlag)
                    {
                        // 処理時間などによっては多重で送信するケースが考えられるため、現在の定期処理を輩させて送信する
                        return;
                    }
                    // Restores the normal 24-hour interval that the disconnected branch may have
                    // lowered to 1.
                    this.periodicInterval = 24;
                    this.sendingFlag = true;
                    try
                    {
                        await this.UploadParamFile(DateTimeOffset.Now, "periodic");
                        // Set only when UploadParamFile returns; a response reporting failure
                        // still counts as sent, while an exception leaves the time unchanged so
                        // the upload stays due.
                        this.lastUpdateTime = DateTimeOffset.Now;
                    }
                    finally
                    {
                        // Cleared in finally so an exception during upload cannot leave later
                        // periodic and setting-change uploads blocked.
                        this.sendingFlag = false;
                    }
                }
                else
                {
                    // プリンタ未接続時にPFの定常送信が行われないのを防ぐ
                    if (connectStatus != PrinterConnectStatusEnum.CONNECT)
                    {
                        // When connected but auto-connect is off, the interval is left as is;
                        // either way the elapsed check stays true and this branch repeats on each
                        // call.
                        this.periodicInterval = 1;
                    }
                    // Marks the upload as pending so that switching to auto-connect sends it
                    // immediately.
                    sendRequest = true;
                }
            }
        }

        /// <summary>
        /// このファンクションで対応する d2c key かどうか
        /// </summary>
        /// <param name="key">d2c key</param>
        /// <returns>true:対応する</returns>
        public bool Matchd2cKey(string key)
        {
            // Compares the enum member's name text with the key, so only the UI_STATE key is
            // handled here.
            return Equals($"{ParameterCommonEnum.UI_STATE}", key);
        }

        /// <summary>
        /// パラメータ変更処理を実行する
        /// </summary>
        /// <param name="key">D2Cの対象パラメータKEY</param>
        /// <param name="value">パラメータKEYの値</param>
        /// <param name="dateTime">D2C通知日時</param>
        /// <returns></returns>
        public async Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            // This skips when auto-connect is off or the printer is not connected; only
            // auto-connect with a live connection falls through to the ejection check.
            if (this.printerConnectionSetting != PrinterConnectSettingsEnum.AUTO_CONNECT ||
                this.printerConnectionStatus() != PrinterConnectStatusEnum.CONNECT)
            {
                return;
            }

            // 接続導線中以外
            if ((DisplayStatus() != PrinterDisplayStatusEnum.CONNECTING) &&
                (Convert.ToUInt16(value) == (ushort)EnumUiState.EJECTION))
            {
                // PF
                await Task.Delay(10000);
                // Tagged spot instead of periodic; this path neither checks sendingFlag nor moves
                // lastUpdateTime, so it does not delay the next periodic upload.
                await this.UploadParamFile(DateTimeOffset.Now, "spot");
            }
        }

        /// <summary>
        /// プリンタ接続設定値変化処理を実行する
        /// </summary>
        /// <param name="connectionSetting">変更後の接続設定値</param>
        /// <returns></returns>
        public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;
            if (this.printerConnectionSetting == PrinterConnectSettingsEnum.AUTO_CONNECT &&
                this.printerConnectionStatus() == PrinterConnectStatusEnum.CONNECT &&
                this.sendRequest)
            {
                if (this.sendingFlag)
                {
                    // 処理時間などによっては多重で送信するケースが考えられるため、現在の定期処理を輩させて送信する
                    return;
                }
                this.sendingFlag = true;
                await this.UploadParamFile(DateTimeOffset.Now, "periodic");
                this.lastUpdateTime = DateTimeOffset.Now;
                this.sendingFlag = false;
            }
        }

        /// <summary>
        /// PF をアップロードする。
        /// 全パラ取得処理も合わせて行う
        /// </summary>
        /// <param name="dateTime">アップロード日時</param>
        /// <returns>お客様の返答</returns>
        private async Task<JObject?> UploadParamFile(DateTimeOffset dateTime, string filetype)
        {
            // The return value may be null if Request returns null; that case is treated as a failure.
            JObject? response = null;

            // 1秒間隔で取得しているが、ビームで全パラ取得がうまくいかないときがある。
            // 全パラ取得失敗後の PF アップロードは、制限が掛からずお客様にアクセスし続ける。
            // ↓
            // 全パラ取得に失敗した場合は、20秒待機してからPF送信する。
            if (!await this.GetAllParamAndHistoryParamFunc.Invoke())
            {
                // After the wait the upload goes ahead anyway, using whatever parameter values are
                // currently held.
                await Task.Delay(20000);
            }

            // PFを作成する
            JObject jsonParam = JsonParser.DeserializeObject<JObject>(parameter.GetParameterJsonString(), true) ?? new JObject();
            // 送信のフォーマットに近い形にあわせた。
            jsonParam.Add("MachineID", Machineid.Invoke());
            // JObject.Add throws on an existing property name, so the parameter JSON must not
            // already contain MachineID, UploadDatetime or FormatVersion.
            jsonParam.Add("UploadDatetime", Common.Utility.DateTime.DatetimeStrFormat(dateTime));
            jsonParam.Add("FormatVersion", GetType()?.Assembly.GetName()?.Version?.ToString() ?? "1.0.0.0");
            // The augmented parameter JSON is serialised to a string, so ParameterBody carries it
            // as one escaped string field inside the wrapper object.
            ParamFileClass paramFileClass = new ParamFileClass()
            {
                Machineid = Machineid.Invoke(),
                UploadDateTime = dateTime,
                FormatVersion = GetType()?.Assembly.GetName()?.Version?.ToString() ?? "1.0.0.0",
                ParameterBody = JsonConvert.SerializeObject(jsonParam),
            };

            // お客様送信
            D2CDiagnosticianObjectModel toRs = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_PARAM_FILE.ToString(), // 関数名
                    ["value"] = JsonParser.FromObject(paramFileClass), // パラメータファイル
                    ["filetype"] = filetype, // periodic(定期) or spot (スポット:コマンド確定の直後)
                },
            };
            // If the model cannot be converted, an empty object is sent instead.
            JObject reqJson = JsonParser.FromObject(toRs) ?? new JObject();
            // The request delegate is invoked once; there is no retry here, and a failure is only
            // logged below.
            response = await Request.Invoke(reqJson);

            // 返却値取得
            bool result = (response != null &&
                           response.ContainsKey("result") &&
                           (JsonParser.ToObject<bool?>(response["result"]) is bool resultResBool) &&
                           resultResBool);
            // Only a response whose result converts to true counts as success; a null response, a
            // missing key, a non-boolean value or false are all logged.
            if (!result)
            {
                // Request and response are serialised to strings nested in the log object, so they
                // appear as escaped JSON; a null response is written as null.
                this._log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject()
                {
                    ["result"] = "failed",
                    ["request"] = JsonConvert.SerializeObject(reqJson),
                    ["response"] = JsonConvert.SerializeObject(response),
                }));
            }

            // Every caller in this class awaits the upload but ignores the returned response.
            return response;
        }
    }
}

/*
 * Sends print-job snapshots through the injected request delegate when the job name, job ID or
 * progress parameters change, reading the remaining fields from the shared PrinterParameter. A
 * change is acted on only while the setting is auto-connect and only if its notification time is
 * within the last 10 seconds. An empty job name marks the end of a job and uploads reset indices 0
 * and 1; a non-empty name marks a start and records the current UI state index as both start and
 * end. ID changes upload while printing, and progress changes upload at most once every 30
 * seconds, with lastPrintingJobUpdateTime serving as both timestamp and in-progress marker.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaVo.Library.D2C.Functions
{
    /// <summary>
    /// 印刷ジョブ情報 アップロード用関数クラス
    /// </summary>
    internal class PrintingJob : ID2CFunctions
    {
        /// <summary>
        /// 印刷ジョブ情報アップロードに使用する JSON を格納するクラス
        /// </summary>
        [JsonObject("printingjobclass")]
        class PrintingJobClass
        {
            /// <summary>
            /// 印刷生産状態開始インデックス
            /// </summary>
            [JsonProperty("startstateindex")]
            public uint StartStateIndex = 0;

            /// <summary>
            /// 印刷生産状態終了インデックス
            /// </summary>
            [JsonProperty("endstateindex")]
            public uint EndStateIndex = 0;

            /// <summary>
            /// 印刷ジョブ名
            /// </summary>
            [JsonProperty("jobname")]
            public string JobName = string.Empty;

            /// <summary>
            /// 印刷ジョブID
            /// </summary>
            [JsonProperty("jobid")]
            public string JobId = string.Empty;

            /// <summary>
            /// 印刷ジョブ進捗度数(現在)
            /// </summary>
            [JsonProperty("currentprogress")]
            public uint CurrProgress = 0;

            /// <summary>
            /// 印刷ジョブ進捗度数(最大値)
            /// </summary>
            [JsonProperty("maxprogress")]
            public uint MaxProgress = 0;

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
        /// パラメータファイル
        /// </summary>
        private readonly PrinterParameter parameter;

        /// <summary>
        /// ローディング状態か
        /// </summary>
        private bool bLoading = true;

        /// <summary>
        /// 印刷生産状態開始インデックス
        /// </summary>
        private uint startStateIndex = 0;

        /// <summary>
        /// 印刷生産状態終了インデックス
        /// </summary>
        private uint endStateIndex = 1;

        /// <summary>
        /// プリンタ接続設定値
        /// </summary>
        private PrinterConnectSettingsEnum printerConnectionSetting;

        /// <summary>
        /// 最終印刷ジョブアップロード日時
        /// </summary>
        private DateTimeOffset lastPrintingJobUpdateTime = DateTimeOffset.MinValue;

        /// <summary>
        /// ログファイルオブジェクト
        /// </summary>
        private readonly Log _log;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="machineid">機器ID</param>
        /// <param name="request">POST送信関数</param>
        /// <param name="parameter">パラメータファイル</param>
        /// <param name="log">ログファイル</param>
        public PrintingJob(Func<string> machineid, Func<JObject?, Task<JObject?>> request, PrinterParameter parameter, Log log)
        {
            // Only stores the delegates and parameter object; nothing is sent until a matching
            // parameter change arrives.
            this.Machineid = machineid;
            this.Request = request;
            this.parameter = parameter;
            this._log = log;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="accessor">正しい値がセットされているか確認するためローカルのPFやPDFを利用する神レイファイル（使っていない）</param>
        /// <param name="connectionSetting">プリンタ接続設定値</param>
        /// <returns></returns>
        public Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            // The accessor is ignored and no upload happens here; only the setting is kept for
            // later checks.
            this.printerConnectionSetting = connectionSetting;
            return Task.CompletedTask;
        }


        /// <summary>
        /// このファンクションで対応する d2c key かどうか
        /// </summary>
        /// <param name="key">d2c key</param>
        /// <returns>true:対応する</returns>
        public bool Matchd2cKey(string key)
        {
            // An exact match on the enum names; UI_STATE is not listed, so state changes are not
            // routed here and are only read from parameter when needed.
            return new string[] {
                                    $"{ParameterCommonEnum.JOB_NAME}",
                                    $"{ParameterCommonEnum.JOB_ID}",
                                    $"{ParameterCommonEnum.PROGRESS_NOW}",
                                    $"{ParameterCommonEnum.PROGRESS_MAX}",
            }.Contains(key);
        }

        /// <summary>
        /// 印刷ジョブ情報変更処理を実行する
        /// </summary>
        /// <param name="key">D2Cの対象パラメータKEY</param>
        /// <param name="value">パラメータKEYの値</param>
        /// <param name="dateTime">D2C通知日時</param>
        /// <returns></returns>
        public async Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            // プリンタ未接続時は送らない
            if (this.printerConnectionSetting != PrinterConnectSettingsEnum.AUTO_CONNECT)
            {
                // Only the setting is checked; unlike ParamFile, the live connection status is not
                // consulted.
                return;
            }

            // 最新のパラが飛んできたかの確認
            if (DateTimeOffset.Compare(dateTime, DateTimeOffset.Now.AddSeconds(-10d)) < 0)
            {
                // Example: a change notified at time T but processed at T plus 12 seconds is
                // earlier than now minus 10 seconds and is dropped without any upload.
                return;
            }

            // プリンタ電源起動直後
            if (this.bLoading)
            {
                // The first accepted change clears the loading flag; until then IsPrinting always
                // returns false, so ID and progress changes cannot upload.
                this.bLoading = false;
            }

            // The job name alone decides the job boundary: empty means the job ended, anything
            // else means a new job started.
            if (key == $"{ParameterCommonEnum.JOB_NAME}")
            {
                // ジョブ終了
                if (string.IsNullOrEmpty(value.ToString() ?? string.Empty))
                {
                    // Reset to 0 and 1, the same values the fields start with.
                    this.startStateIndex = 0;
                    this.endStateIndex = 1;
                    // MaxValue marks an upload in progress: the progress branch computes now minus
                    // MaxValue, a negative span that is 30 seconds or less, so progress changes
                    // arriving meanwhile return without uploading.
                    this.lastPrintingJobUpdateTime = DateTimeOffset.MaxValue;
                    await this.UploadPrintingJob(new PrintingJobClass()
                    {
                        StartStateIndex = this.startStateIndex,
                        EndStateIndex = this.endStateIndex,
                    });
                    // MinValue after a job end makes progress changes return until a job start or
                    // ID upload sets a real time.
                    this.lastPrintingJobUpdateTime = DateTimeOffset.MinValue;
                }
                // ジョブ開始
                else
                {
                    // Convert.ToUInt32 returns 0 for a null value and throws for negative or
                    // non-numeric values.
                    this.startStateIndex = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.UI_STATE_INDEX}"));
                    // The end index is set equal to the start index at job start; nothing in this
                    // class advances it afterwards.
                    this.endStateIndex = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.UI_STATE_INDEX}"));
                    this.lastPrintingJobUpdateTime = DateTimeOffset.MaxValue;
                    // The start upload leaves JobId empty; the ID is sent by the job ID branch
                    // once printing is detected.
                    await this.UploadPrintingJob(new PrintingJobClass()
                    {
                        JobName = value?.ToString() ?? string.Empty,
                        StartStateIndex = this.startStateIndex,
                        EndStateIndex = this.endStateIndex,
                        CurrProgress = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.PROGRESS_NOW}")),
                        MaxProgress = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.PROGRESS_MAX}")),
                    });
                    // Stamped after the upload completes, so the 30-second progress throttle
                    // counts from completion rather than from the start.
                    this.lastPrintingJobUpdateTime = DateTimeOffset.Now;
                }
            }
            // ジョブ開始中のジョブIDのみ変更
            else if (key == $"{ParameterCommonEnum.JOB_ID}")
            {
                // プリンタが印刷中なら
                if (IsPrinting())
                {
                    // ID changes are not throttled by time; they only need IsPrinting to be true.
                    this.lastPrintingJobUpdateTime = DateTimeOffset.MaxValue;
                    // ジョブの情報をアップロード
                    await UploadPrintingJob(CurrentPrintingJob());
                    this.lastPrintingJobUpdateTime = DateTimeOffset.Now;
                }
            }
            else if ((key == $"{ParameterCommonEnum.PROGRESS_NOW}") ||
                     (key == $"{ParameterCommonEnum.PROGRESS_MAX}"))
            {
                // プリンタが印刷中以外
                // 最終印刷ジョブアップロード日時が　DateTimeOffset.MinValue
                // 最終印刷ジョブアップロード日時から現在までが指定時間以内(30秒)
                DateTimeOffset now = DateTimeOffset.Now;
                // Example: if the last upload completed at time T, a progress change at T plus 20
                // seconds is 20 seconds or less and is skipped, while one at T plus 31 seconds
                // uploads.
                if ((!IsPrinting()) ||
                    (this.lastPrintingJobUpdateTime == DateTimeOffset.MinValue) ||
                    (now.Subtract(this.lastPrintingJobUpdateTime) <= TimeSpan.FromSeconds(30d)))
                {
                    return;
                }

                // Same in-progress marker as in the job-name branch, so a second progress change
                // arriving during this upload returns early.
                this.lastPrintingJobUpdateTime = DateTimeOffset.MaxValue;
                // ジョブの情報をアップロード
                await UploadPrintingJob(CurrentPrintingJob());
                this.lastPrintingJobUpdateTime = DateTimeOffset.Now;
            }
        }

        /// <summary>
        /// 定期更新処理を実行する
        /// </summary>
        public Task ExecutePeriodicProcess()
        {
            // Print-job uploads are driven only by parameter changes, so no periodic work is done.
            return Task.CompletedTask;
        }

        /// <summary>
        /// プリンタ接続設定値変化処理を実行する
        /// </summary>
        /// <param name="connectionSetting">変更後の接続設定値</param>
        /// <returns></returns>
        public Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            // Only stores the new setting; changes that were dropped while auto-connect was off
            // are not replayed.
            this.printerConnectionSetting = connectionSetting;
            return Task.CompletedTask;
        }

        /// <summary>
        /// プリンタが印刷中かどうか
        /// </summary>
        /// <returns>プリンタが印刷中かどうか</returns>
        bool IsPrinting()
        {
            // Before the first accepted change the parameter values are not trusted as current, so
            // the printer is reported as not printing.
            if (this.bLoading)
            {
                return false;
            }

            // A null UI state converts to 0, which counts as not running unless RUNNING is 0.
            if (Convert.ToUInt16(this.parameter.GetParameter($"{ParameterCommonEnum.UI_STATE}")) == (ushort)EnumUiState.RUNNING)
            {
                EnumUiDetailState detail = (EnumUiDetailState)Convert.ToUInt16(this.parameter.GetParameter($"{ParameterCommonEnum.UI_DETAIL}"));
                // The detail must equal PRINTING exactly or exactly the SUSPENDING and PRINTING
                // flags combined; any other bit, or SUSPENDING alone, gives false.
                if ((detail == EnumUiDetailState.PRINTING) ||
                    (detail == (EnumUiDetailState.SUSPENDING | EnumUiDetailState.PRINTING)))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// 現在印刷中のジョブを表すクラスを作成する
        /// </summary>
        /// <returns>印刷中のジョブを表すクラス</returns>
        PrintingJobClass CurrentPrintingJob()
        {
            // Job name and ID fall back to empty strings when absent, progress falls back to 0
            // through Convert, and the indices come from the last job start or end.
            return new PrintingJobClass()
            {
                JobName = this.parameter.GetParameter(ParameterCommonEnum.JOB_NAME.ToString())?.ToString() ?? string.Empty,
                JobId = this.parameter.GetParameter(ParameterCommonEnum.JOB_ID.ToString())?.ToString() ?? string.Empty,
                CurrProgress = Convert.ToUInt32(this.parameter.GetParameter($"{ParameterCommonEnum.PROGRESS_NOW}")),
                MaxProgress = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.PROGRESS_MAX}")),
                StartStateIndex = this.startStateIndex,
                EndStateIndex = this.endStateIndex,
            };
        }

        /// <summary>
        /// 印刷中のジョブ情報をアップロードする。
        /// </summary>
        /// <param name="printingJob">印刷中のジョブ情報</param>
        /// <returns>お客様の返答</returns>
        private async Task<JObject?> UploadPrintingJob(PrintingJobClass printingJob)
        {
            // Stays null only if the request delegate returns null, which counts as a failure
            // below.
            JObject? response = null;

            // お客様送信
            D2CDiagnosticianObjectModel reqObj = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_PRINTING_JOB.ToString(), // 関数名
                    ["value"] = JsonParser.FromObject(printingJob), // 印刷中のジョブコンテキスト
                    ["machineid"] = Machineid(),
                },
            };
            // If the model does not convert, an empty object is sent; a null response counts
            // as a failure below.
            response = await Request.Invoke(JsonParser.FromObject(reqObj) ?? new JObject());

            // 返却値取得
            bool result = (response != null &&
                           response.ContainsKey("result") &&
                           (JsonParser.ToObject<bool?>(response["result"]) is bool resultResBool) &&
                           resultResBool);
            // Success requires a result property that converts to true, the same rule ParamFile
            // uses; every other outcome is logged at Info level.
            if (!result)
            {
                // The request is logged by serialising the model object directly, not the
                // converted JObject that was actually sent.
                this._log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject()
                {
                    ["result"] = "failed",
                    ["request"] = JsonConvert.SerializeObject(reqObj),
                    ["response"] = JsonConvert.SerializeObject(response),
                }));
            }

            // Callers in this class await the upload but ignore the returned response.
            return response;
        }
    }
}

/*
 * Drives a printer firmware update from a JSON request. It polls the printer's device ID, compares
 * the reported version with the requested one, downloads the image through the diagnostics
 * channel, switches the printer to update mode, sends the image, reboots and reports the outcome.
 * UpdateAsync is the entry point and runs these steps in a fixed order, stopping at the first
 * result that is neither success nor no-need. Per-run state (the requested and current versions,
 * the need-update flag and UpdateTimeSeconds) is filled by CheckNeedUpdateAsync, read by later
 * steps and cleared by EndUpdate. Printer queries go through the injected ModelRequest delegate
 * with a completion callback, and waits are done by polling with Task.Delay.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Notification;
using System;
using System.Threading.Tasks;

namespace BrivaVo.Library.Updater
{
    /// <summary>
    /// Base class for the update flow; it inherits RaisePropertyChanged from NotificationObject,
    /// which UpdateTimeSeconds uses to publish the estimated remaining time.
    /// </summary>
    public class CommonUpdateManager : NotificationObject
    {
        //TASK_RESULT========================================
        public enum TASK_RESULT : int
        {
            ///<summary> 未実行 </summary>
            FIRM_START = 0,
            ///<summary> 成功 </summary>
            FIRM_SUCCEED = 1,
            ///<summary> 更新不要 </summary>
            FIRM_NO_NEED_UPDATE = 2,
            ///<summary> プリンター状態が更新不可 or 取得失敗 </summary>
            FIRM_PRINTER_STATE_ERROR = 3,
            ///<summary> バイナリの取得失敗 </summary>
            FIRM_FAILED_GET_BINARY = 4,
            ///<summary> タイムアウト </summary>
            FIRM_FAILED_TIMEOUT = 5,
            ///<summary> 更新に失敗した </summary>
            FIRM_FAILED_UPDATE = 6,
            ///<summary> 未実行 </summary>
            PANEL_START = 7,
            ///<summary> 成功 </summary>
            PANEL_SUCCEED = 8,
            ///<summary> 更新不要 </summary>
            PANEL_NO_NEED_UPDATE = 9,
            ///<summary> プリンター状態が更新不可 </summary>
            PANEL_PRINTER_STATE_ERROR = 10,
            ///<summary> バイナリの取得失敗 </summary>
            PANEL_FAILED_GET_BINARY = 11,
            ///<summary> タイムアウト </summary>
            PANEL_FAILED_TIMEOUT = 12,
            ///<summary> 更新に失敗した </summary>
            PANEL_FAILED_UPDATE = 13,
            ///<summary> プリンターが接続されていない </summary>
            NO_PRINTER = 253,
            ///<summary> 再起動に失敗 </summary>
            REBOOT_FAILED = 254,
            ///<summary> 不明 </summary>
            UNKNOWN = 255
        }

        /// <summary>
        /// Maps a run result to the diagnostics code written to the update log. Firmware codes map
        /// one-to-one, panel codes map to the ZPANEL values and NO_PRINTER maps directly.
        /// FIRM_START, PANEL_START, REBOOT_FAILED and UNKNOWN all fall to the default UNKNOWN.
        /// </summary>
        public static D2CDiagnostician.PRINTER_UPDATE_RESULT ConvertTaskResultToPrinterUpdateResult(CommonUpdateManager.TASK_RESULT result)
        {
            switch (result)
            {
                case TASK_RESULT.FIRM_SUCCEED:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_UPDATE_SUCCEED;
                case TASK_RESULT.FIRM_NO_NEED_UPDATE:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_NO_NEED_UPDATE;
                case TASK_RESULT.FIRM_PRINTER_STATE_ERROR:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_PRINTER_STATUS_ERROR;
                case TASK_RESULT.FIRM_FAILED_GET_BINARY:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_FAILED_GET;
                case TASK_RESULT.FIRM_FAILED_TIMEOUT:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_UPDATE_TIMEOUT;
                case TASK_RESULT.FIRM_FAILED_UPDATE:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.FIRM_FAILED_UPDATE;
                case TASK_RESULT.PANEL_SUCCEED:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_UPDATE_SUCCEED;
                case TASK_RESULT.PANEL_NO_NEED_UPDATE:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_NO_NEED_UPDATE;
                case TASK_RESULT.PANEL_PRINTER_STATE_ERROR:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_PRINTER_STATUS_ERROR;
                case TASK_RESULT.PANEL_FAILED_GET_BINARY:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_FAILED_GET;
                case TASK_RESULT.PANEL_FAILED_TIMEOUT:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_UPDATE_TIMEOUT;
                case TASK_RESULT.PANEL_FAILED_UPDATE:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_FAILED_UPDATE;
                case TASK_RESULT.NO_PRINTER:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.NO_PRINTER;
                default:
                    return D2CDiagnostician.PRINTER_UPDATE_RESULT.UNKNOWN;
            }
        }

        protected System.Func<SocketCommand, bool> EnqueueFunc;
        /// <summary>
        /// Takes a request object and an optional callback that receives a success flag and a
        /// reply. Every printer query and command in this class goes through it, and its bool
        /// return is not checked here.
        /// </summary>
        protected System.Func<Newtonsoft.Json.Linq.JObject, Action<bool, Newtonsoft.Json.Linq.JObject>, bool> ModelRequest;
        /// <summary>
        /// Awaited request to the diagnostics side, used for the firmware download and the update
        /// log; the reply is read as a JObject.
        /// </summary>
        protected System.Func<Newtonsoft.Json.Linq.JObject, Task<Newtonsoft.Json.Linq.JObject>> D2CRequest;
        /// <summary>
        /// Printer parameters; VER, MODE and STATUS are read from it after each device-ID round
        /// trip, so those reads see whatever it holds at that moment.
        /// </summary>
        protected readonly BrivaVo.Common.PrinterParameter Parameter;
        /// <summary>
        /// Receives the final outcome notification built in NotifyUpdateResult.
        /// </summary>
        protected System.Func<Newtonsoft.Json.Linq.JObject, Task<bool>> Notify;

        //ファームのバージョン情報は別保持する
        protected string request_version = string.Empty;
        /// <summary>
        /// Both version strings are set by CheckNeedUpdateAsync, written to the update log after
        /// the firmware step and cleared by EndUpdate.
        /// </summary>
        protected string current_version = string.Empty;
        /// <summary>
        /// Set to true only when a non-empty requested version differs from the current one;
        /// UpdateFirmwareAsync skips the whole firmware step while it is false.
        /// </summary>
        protected bool IsNeedUpdateFirmVersion = false;
        /// <summary>
        /// Seconds added to the time estimate when a firmware update is needed.
        /// </summary>
        private const int FIRMWARE_UPDATE_TIME = 70;
        /// <summary>
        /// Stores the delegates and parameters; no printer traffic happens until UpdateAsync is
        /// called.
        /// </summary>
        public CommonUpdateManager(
            string machineid,
            System.Func<SocketCommand, bool> enqueue,
            System.Func<Newtonsoft.Json.Linq.JObject, Action<bool, Newtonsoft.Json.Linq.JObject>, bool> modelrequest,
            System.Func<Newtonsoft.Json.Linq.JObject, Task<Newtonsoft.Json.Linq.JObject>> d2crequest,
            System.Func<Newtonsoft.Json.Linq.JObject, Task<bool>> notify,
            BrivaVo.Common.PrinterParameter parameter)
        {
            this.Machineid = machineid;
            this.EnqueueFunc = enqueue;
            this.ModelRequest = modelrequest;
            this.D2CRequest = d2crequest;
            this.Parameter = parameter;
            this.Notify = notify;
        }

        protected string Machineid { get; private set; }

        //更新所要時間
        private int _updateTimeSeconds = -1;
        /// <summary>
        /// -1 means no estimate yet and is set at the start of each run; EndUpdate sets 0 when a
        /// run ends. The setter raises PropertyChanged only when the value changes, so two writes
        /// of -1 notify once.
        /// </summary>
        public int UpdateTimeSeconds
        {
            get => this._updateTimeSeconds;
            protected set
            {
                if (this._updateTimeSeconds == value)
                    return;
                this._updateTimeSeconds = value;
                RaisePropertyChanged(nameof(UpdateTimeSeconds));
            }
        }

        //prepareで必要になる時間を算出
        public async Task<CommonUpdateManager.TASK_RESULT> UpdateAsync(Newtonsoft.Json.Linq.JObject json)
        {
            // Reset first so observers see the estimate as pending while the device ID is fetched.
            this.UpdateTimeSeconds = -1;

            //DEVICE ID取ってくる
            if (!await this.GetDeviceIDValue())
            {
                //何かしらのエラーで家に帰る
                this.EndUpdate();
                // An unreachable printer ends the run here without an update log or a
                // notification, unlike every result returned by RunUpdateAsync.
                return CommonUpdateManager.TASK_RESULT.FIRM_PRINTER_STATE_ERROR;
            }
            //比較して更新が必要な対象の残作業時間
            this.UpdateTimeSeconds = await this.CheckNeedUpdateAsync(json);

            // One run in order: firmware, log, panel, then a reboot only if something was updated.
            // Any result other than success or no-need short-circuits the remaining steps.
            async Task<CommonUpdateManager.TASK_RESULT> RunUpdateAsync()
            {
                var firm_result = await UpdateFirmwareAsync(json);
                // The log is written after every firmware attempt, including FIRM_NO_NEED_UPDATE
                // and failures, using the versions captured by CheckNeedUpdateAsync. For example,
                // current "1.0", request "1.1" and a failed transfer log the FIRM_FAILED_UPDATE
                // code with both strings.
                await CreateUpdateLog(ConvertTaskResultToPrinterUpdateResult(firm_result), this.current_version, this.request_version);
                switch (firm_result)
                {
                    case TASK_RESULT.FIRM_SUCCEED:
                    case TASK_RESULT.FIRM_NO_NEED_UPDATE:
                        break;
                    default:
                        // A firmware failure returns here, so the panel step and the reboot are
                        // skipped.
                        return firm_result;
                }
                var panel_result = await UpdatePanelAsync(json);
                switch (panel_result)
                {
                    case TASK_RESULT.PANEL_SUCCEED:
                    case TASK_RESULT.PANEL_NO_NEED_UPDATE:
                        break;
                    default:
                        // The same short-circuit for the panel step, so no reboot is attempted.
                        return panel_result;
                }
                //パネルもファームも両方更新していなければ、再起動しない
                if (firm_result == TASK_RESULT.FIRM_NO_NEED_UPDATE
                    && panel_result == TASK_RESULT.PANEL_NO_NEED_UPDATE)
                {
                    //ファームもパネルも更新していない
                    return TASK_RESULT.FIRM_NO_NEED_UPDATE;
                }
                // Reached only when the firmware or the panel was updated; the printer must come
                // back in APPLICATION mode before the parameter step runs.
                var boot = await this.RebootAfterUpdateAsync();
                if (!boot)
                {
                    return TASK_RESULT.REBOOT_FAILED;
                }
                await this.UpdateParameterAsync();
                // FIRM_SUCCEED stands for the whole run succeeding, even when only the panel was
                // updated.
                return TASK_RESULT.FIRM_SUCCEED;
            }

            // Notification and EndUpdate follow every result RunUpdateAsync returns, so the shared
            // state is reset before the caller sees the result.
            var result = await RunUpdateAsync();
            await NotifyUpdateResult(result);
            EndUpdate();
            return result;
        }

        /// <summary>
        /// Reads the current version from the VER parameter and the requested one from
        /// json["version"], then returns the seconds of work still needed. Example: current "1.0"
        /// and request "1.1" set the flag and return 70. A missing or empty request clears the flag
        /// and returns 0. Equal versions leave the flag unchanged and return 0.
        /// </summary>
        protected virtual Task<int> CheckNeedUpdateAsync(Newtonsoft.Json.Linq.JObject json)
        {
            int time = 0;
            // バージョン取ってくる
            this.current_version = this.Parameter.GetParameter($"{ParameterDeviceIDEnum.VER}")?.ToString() ?? string.Empty;
            this.request_version = json["version"]?.ToString() ?? string.Empty;
            if (this.request_version == string.Empty)
            {
                //ファームを更新しないので存在しない
                this.IsNeedUpdateFirmVersion = false;
            }
            else if (this.current_version != this.request_version)
            {
                this.IsNeedUpdateFirmVersion = true;
                time += FIRMWARE_UPDATE_TIME;
            }
            return Task.FromResult(time);
        }
        /// <summary>
        /// Firmware stages run in order: readiness check, download, update mode, transfer. Each
        /// failing stage maps to its own result, except that readiness and update-mode failures
        /// both report FIRM_PRINTER_STATE_ERROR.
        /// </summary>
        protected virtual async Task<CommonUpdateManager.TASK_RESULT> UpdateFirmwareAsync(Newtonsoft.Json.Linq.JObject json)
        {
            if (!this.IsNeedUpdateFirmVersion)
                return CommonUpdateManager.TASK_RESULT.FIRM_NO_NEED_UPDATE;

            if (!await this.CheckPrinterReadyForUpdateAsync())
                return CommonUpdateManager.TASK_RESULT.FIRM_PRINTER_STATE_ERROR;

            var firmware = await DownloadFirmwareAsync(json);
            // An empty array is how DownloadFirmwareAsync signals a failed download.
            if (firmware.Length == 0)
                return TASK_RESULT.FIRM_FAILED_GET_BINARY;
            if (!await EnterUpdateModeAsync())
                return TASK_RESULT.FIRM_PRINTER_STATE_ERROR;
            if (await ExecuteUpdateFirmwareAsync(firmware))
                return TASK_RESULT.FIRM_SUCCEED;
            else
                return TASK_RESULT.FIRM_FAILED_UPDATE;
        }
        /// <summary>
        /// Has no panel work and always reports PANEL_NO_NEED_UPDATE; a subclass overrides it to
        /// add some.
        /// </summary>
        protected virtual async Task<CommonUpdateManager.TASK_RESULT> UpdatePanelAsync(Newtonsoft.Json.Linq.JObject json)
        {
            await Task.Run(() =>
            {
                //今の所想定なし
            });
            return TASK_RESULT.PANEL_NO_NEED_UPDATE;
        }

        /// <summary>
        /// Polls up to 61 rounds, one second apart, on top of each device-ID wait. Only a round
        /// where MODE is APPLICATION and STATUS parses decides the result. If bit 0x80000000 of
        /// OPERATINGSTATE is set it returns true; if clear it returns false at once without polling
        /// again.
        /// </summary>
        protected virtual async Task<bool> CheckPrinterReadyForUpdateAsync()
        {
            for (int counter = 0; counter <= 60; counter++)
            {
                if (await this.GetDeviceIDValue())
                {
                    if (this.Parameter.GetParameter($"{ParameterDeviceIDEnum.MODE}")?.ToString() == "APPLICATION")
                    {
                        // NOTE 状態取ってくる
                        var status = JsonParser.FromObject<JObject>(this.Parameter.GetParameter($"{ParameterDeviceIDEnum.STATUS}"));
                        if (status != null)
                        {
                            // A missing OPERATINGSTATE gives null, which Convert.ToUInt32 turns
                            // into 0, so the bit test below yields false.
                            var operationState = System.Convert.ToUInt32(status[$"{ParameterDeviceIDEnum.OPERATINGSTATE}"]);
                            return (operationState & 0x80000000) != 0;
                        }
                    }
                }
                await Task.Delay(1000);
            }
            //STANDBYにならない
            return false;
        }
        /// <summary>
        /// Requests the READ_FIRMWARE operation with the filename and signature from the request. A
        /// "*" in the filename becomes "mainboard", so "fw_*.bin" is requested as
        /// "fw_mainboard.bin".
        /// </summary>
        protected virtual async Task<byte[]> DownloadFirmwareAsync(Newtonsoft.Json.Linq.JObject json)
        {
            //ファーム取ってくる
            var request = new D2CDiagnosticianObjectModel
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new Newtonsoft.Json.Linq.JObject {
                        { "key", D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.READ_FIRMWARE.ToString() },
                        { "value", new Newtonsoft.Json.Linq.JObject {
                            {"filename", json["filename"]?.ToString().Replace("*","mainboard") },
                            {"signature", json["signature"] }
                            } }
                    }
            };
            // The model is round-tripped through JSON to get a JObject, and a null parse falls
            // back to an empty object.
            var result = await this.D2CRequest(
                BrivaVo.Common.Utility.JsonParser.DeserializeObject<Newtonsoft.Json.Linq.JObject>(Newtonsoft.Json.JsonConvert.SerializeObject(request), true) ?? new Newtonsoft.Json.Linq.JObject());
            // Only an explicit false returns early; a missing "result" compares as null and goes
            // on to decode "content".
            if (result["result"]?.ToObject<bool>() == false)
            {
                return Array.Empty<byte>();
            }
            // A missing content becomes "", which decodes to an empty array, so the caller reports
            // FIRM_FAILED_GET_BINARY.
            return Convert.FromBase64String(JsonParser.ToObject<string>(result["content"]) ?? string.Empty);
        }

        /// <summary>
        /// Sends REQ_UPDATE_MODE without a callback, then polls the device ID up to 61 times, one
        /// second apart. Any non-null mode other than APPLICATION counts as update mode.
        /// </summary>
        protected virtual async Task<bool> EnterUpdateModeAsync()
        {
            var remoteRequest =
                Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(
                        Newtonsoft.Json.JsonConvert.SerializeObject(new BrivaVo.Common.RequestJsonModel
                        {
                            Key = BrivaVo.Common.RequestJsonModel.REQUEST_KEYS.KEY_SND_COMMAND,
                            Value = new Newtonsoft.Json.Linq.JObject {
                    { "type", "REMOTE_COMMAND" },
                    { "argument", "REQ_UPDATE_MODE" }
                }
                        }));
            //一応投げるだけ
            this.ModelRequest(remoteRequest, null);

            return await Task.Run(async () =>
            {
                for (int counter = 0; counter <= 60; counter++)
                {
                    //NOTE モード確認
                    if (await this.GetDeviceIDValue())
                    {
                        var mode = this.Parameter.GetParameter($"{ParameterDeviceIDEnum.MODE}")?.ToString();
                        if (mode != null && mode != "APPLICATION")
                        {
                            return true;
                        }
                    }
                    await Task.Delay(1000);
                }
                return false;
            });
        }

        /// <summary>
        /// Sends the whole image base64-encoded as a bulk OUTPUT_DATA command to port 9100, with a
        /// new GUID as id for each call.
        /// </summary>
        protected virtual async Task<bool> ExecuteUpdateFirmwareAsync(byte[] firmware)
        {
            //ファーム更新
            const int port = 9100;
            var id = Guid.NewGuid().ToString();

            //ファーム送信
            var send_firm = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(
                        Newtonsoft.Json.JsonConvert.SerializeObject(new BrivaVo.Common.RequestJsonModel
                        {
                            Key = BrivaVo.Common.RequestJsonModel.REQUEST_KEYS.KEY_SND_COMMAND,
                            Value = new Newtonsoft.Json.Linq.JObject {
                { "type", "OUTPUT_DATA" },
                { "protocol", "bulk" },
                { "data", new Newtonsoft.Json.Linq.JObject {
                    { "data", Convert.ToBase64String(firmware) },
                    { "port", port },
                    { "id", id }
                    } },
                }
                        }));

            var received_callback = false;
            var send_result = false;
            // The callback sets received_callback and records its success flag; the loop below
            // reads only these two locals.
            this.ModelRequest(send_firm, (r, j) =>
            {
                received_callback = true;
                send_result = r;
            });

            // Waits up to 301 one-second polls, about five minutes, for the callback; if none
            // arrives it returns false.
            for (int counter = 0; counter <= 300; counter++)
            {
                if (received_callback)
                {
                    if (send_result)
                        await Task.Delay(10000 * 4);//通信してから40秒後にプリンター側のリブートを見る
                    // A failed send returns at once, without the 40-second wait.
                    return send_result;
                }
                await Task.Delay(1000);
            }
            return false;
        }
        /// <summary>
        /// Sends REQ_REBOOT and polls up to 61 times, one second apart, until MODE reads
        /// APPLICATION.
        /// </summary>
        protected virtual async Task<bool> RebootAfterUpdateAsync()
        {
            //ファーム更新後のリブート
            var remoteRequest =
                Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(
                        Newtonsoft.Json.JsonConvert.SerializeObject(new BrivaVo.Common.RequestJsonModel
                        {
                            Key = BrivaVo.Common.RequestJsonModel.REQUEST_KEYS.KEY_SND_COMMAND,
                            Value = new Newtonsoft.Json.Linq.JObject {
                    { "type", "REMOTE_COMMAND" },
                    { "argument", "REQ_REBOOT" }
                }
                        }));

            bool b_wait_reboot = false;
            bool b_reboot_result = false;
            return await Task.Run(async () =>
            {
                for (int counter = 0; counter <= 60; counter++)
                {
                    // NOTE 再起動命令
                    if (!b_wait_reboot && !b_reboot_result)
                    {
                        // b_wait_reboot blocks a resend while a reply is pending. A reply with
                        // false clears both flags, so the command is sent again next round; a true
                        // reply stops further sends.
                        b_wait_reboot = true;
                        this.ModelRequest(remoteRequest,
                            (r, json) =>
                            {
                                b_wait_reboot = false;
                                b_reboot_result = r;
                            });
                    }
                    // NOTE 再起動確認
                    if (await this.GetDeviceIDValue())
                    {
                        // Reading APPLICATION mode is the only success test; a reboot reply alone
                        // does not end the loop.
                        if (this.Parameter.GetParameter($"{ParameterDeviceIDEnum.MODE}")?.ToString() == "APPLICATION")
                        {
                            return true;
                        }
                    }
                    await Task.Delay(1000);
                }
                return false;
            });
        }
        /// <summary>
        /// Does nothing here; it runs only after a successful reboot, so overrides can act on the
        /// restarted printer.
        /// </summary>
        protected virtual async Task UpdateParameterAsync()
        {
            await Task.Run(() =>
            {
                //ファーム更新後、再起動した結果、バージョンが切り替わった
            });
        }

        /// <summary>
        /// Clears per-run state. UpdateTimeSeconds ends at 0, not -1, so observers can tell a
        /// finished run from a pending estimate.
        /// </summary>
        protected virtual void EndUpdate()
        {
            this.UpdateTimeSeconds = 0;
            this.request_version = string.Empty;
            this.current_version = string.Empty;
            this.IsNeedUpdateFirmVersion = false;
        }

        /// <summary>
        /// Sends a DEVICE_ID command and waits up to 51 checks, 100 ms apart (about five seconds),
        /// for the callback. It returns true as soon as any reply arrives, whatever its success
        /// flag, and callers then read the parameters.
        /// </summary>
        protected async Task<bool> GetDeviceIDValue()
        {
            var get_device_id_request = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(
                        Newtonsoft.Json.JsonConvert.SerializeObject(new BrivaVo.Common.RequestJsonModel
                        {
                            Key = BrivaVo.Common.RequestJsonModel.REQUEST_KEYS.KEY_SND_COMMAND,
                            Value = new Newtonsoft.Json.Linq.JObject {
                { "type", "DEVICE_ID" }
            }
                        }));
            var is_wait_deviceid = true;
            this.ModelRequest(get_device_id_request,
                (r, json) => { is_wait_deviceid = false; });
            for (int counter = 0; counter <= 50; counter++)
            {
                if (is_wait_deviceid == false)
                    return true;
                await Task.Delay(100);
            }
            return false;
        }

        /// <summary>
        /// Writes a CREATE_UPDATELOG entry through the diagnostics side with the machine id, both
        /// versions and the integer result code; the reply is not inspected.
        /// </summary>
        protected async Task CreateUpdateLog(D2CDiagnostician.PRINTER_UPDATE_RESULT result, string current_version, string latest_version)
        {
            var create = new D2CDiagnosticianObjectModel
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new Newtonsoft.Json.Linq.JObject {
                        { "key", D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_UPDATELOG.ToString() },
                        { "value", new Newtonsoft.Json.Linq.JObject {
                            {"machineid", this.Machineid},
                            {"currentversion", current_version},
                            {"latestversion", latest_version},
                            {"resultid", (int)result}
                            } }
                    }
            };
            await this.D2CRequest(
                BrivaVo.Common.Utility.JsonParser.DeserializeObject<Newtonsoft.Json.Linq.JObject>(Newtonsoft.Json.JsonConvert.SerializeObject(create), true) ?? new Newtonsoft.Json.Linq.JObject());

        }
        /// <summary>
        /// Maps each firmware/panel pair of results to one notification type and sends it tagged
        /// "update". A run with nothing to update sends the no-need type, and REBOOT_FAILED,
        /// NO_PRINTER and any other code fall to UPDATE_UNKNOWN.
        /// </summary>
        protected async Task NotifyUpdateResult(CommonUpdateManager.TASK_RESULT result)
        {
            switch (result)
            {
                case TASK_RESULT.FIRM_SUCCEED:
                case TASK_RESULT.PANEL_SUCCEED:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_SUCCEED, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                case TASK_RESULT.FIRM_NO_NEED_UPDATE:
                case TASK_RESULT.PANEL_NO_NEED_UPDATE:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_NO_NEED_UPDATE, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                case TASK_RESULT.FIRM_PRINTER_STATE_ERROR:
                case TASK_RESULT.PANEL_PRINTER_STATE_ERROR:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_PRINTER_STATE_ERROR, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                case TASK_RESULT.FIRM_FAILED_GET_BINARY:
                case TASK_RESULT.PANEL_FAILED_GET_BINARY:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_FAILED_GET_FILE, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                case TASK_RESULT.FIRM_FAILED_UPDATE:
                case TASK_RESULT.PANEL_FAILED_UPDATE:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_FAILED_UPDATE, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                case TASK_RESULT.FIRM_FAILED_TIMEOUT:
                case TASK_RESULT.PANEL_FAILED_TIMEOUT:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_UPDATE_TIMEOUT, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
                default:
                    await this.Notify(JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(new NotifyNotifyIDModel(this.Machineid, (int)NOTIFY_TYPE.UPDATE_UNKNOWN, "update")) ?? new Newtonsoft.Json.Linq.JObject());
                    break;
            }
        }
    }
}

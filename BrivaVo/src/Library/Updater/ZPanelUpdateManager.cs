/*
 * Adds a panel-package step to the common update flow. During the base need-update check it reads
 * panel metadata through the D2C request delegate, compares the requested version with the
 * device's current panel parameter, downloads the package as Base64 and adds a size-based amount
 * to the estimated update time. UpdatePanelAsync later runs readiness, update-mode entry and
 * package delivery through the model request callback, then writes an update log. The flag,
 * versions, filename, package bytes and status code live in fields between these calls until
 * EndUpdate clears them, so without a prior check UpdatePanelAsync reports no panel update.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using BrivaVo.Common;
using BrivaVo.Common.Utility;

namespace BrivaVo.Library.Updater
{
    public class ZPanelUpdateManager : CommonUpdateManager
    {
        /// <summary>
        /// Update time grows by one unit per this many package bytes; for example a 3,840,000-byte
        /// package adds 100.
        /// </summary>
        private const int APPLICATION_UPDATE_TIME_DIVIDER = 38400;
        /// <summary>
        /// Read by UpdatePanelProcessAsync to decide whether any panel work is done; cleared in
        /// EndUpdate.
        /// </summary>
        private bool IsNeedUpdatePanelVersion = false;

        /// <summary>
        /// Holds the "reason" code from the model request callback; -1 makes UpdatePanelAsync log
        /// ZPANEL_FAILED_GET instead of the mapped task result.
        /// </summary>
        protected int status_code = 0;

        protected string request_apk_version = string.Empty;
        protected string current_apk_version = string.Empty;

        protected string apk_filename = string.Empty;
        private byte[] apk_data = Array.Empty<byte>();

        public ZPanelUpdateManager(
            string machineid,
            Func<SocketCommand, bool> enqueue,
            Func<JObject, Action<bool, JObject>, bool> modelrequest,
            Func<JObject, Task<JObject>> d2crequest,
            Func<JObject, Task<bool>> notify,
            PrinterParameter parameter) : base(machineid, enqueue, modelrequest, d2crequest, notify, parameter)
        {
        }

        protected override async Task<int> CheckNeedUpdateAsync(JObject json)
        {
            int updatetime = await base.CheckNeedUpdateAsync(json);

            // A "*" in the filename becomes "zpanel", so "*_v2.apk" turns into "zpanel_v2.apk"; a
            // missing filename gives an empty string.
            this.apk_filename = json["filename"]?.ToString().Replace("*", "zpanel") ?? string.Empty;

            string signature = json["signature"]?.ToString() ?? string.Empty;
            JObject? metadata = await this.ReadPanelMetadata(this.apk_filename, signature);

            // Metadata is null when the D2C reply carries result false, so the base update time is
            // returned unchanged.
            if (metadata is null)
            {

                IsNeedUpdatePanelVersion = false;
                return updatetime;
            }

            this.current_apk_version = Parameter.GetParameter($"{ParameterDeviceIDEnum.PANEL}")?.ToString() ?? string.Empty;
            this.request_apk_version = metadata["version"]?.ToString() ?? string.Empty;

            // Versions are compared as exact strings, so "1.2" and "1.2.0" count as different and
            // trigger an update.
            if (this.request_apk_version == string.Empty)
            {
                IsNeedUpdatePanelVersion = false;
            }
            else if (this.current_apk_version != this.request_apk_version)
            {
                IsNeedUpdatePanelVersion = true;
            }

            if (IsNeedUpdatePanelVersion)
            {
                // UpdateTimeSeconds gets a 180-unit margin over the base time, while the returned
                // value instead adds the size-based amount.
                this.UpdateTimeSeconds = updatetime + 180;
                this.apk_data = await DownloadPanelAsync(json);
                if (this.apk_data.Length > 0)
                {
                    // Integer division drops the remainder; a 100,000-byte package adds 2.
                    updatetime += (this.apk_data.Length / APPLICATION_UPDATE_TIME_DIVIDER);
                }
                else
                {

                    // An empty download cancels the panel update and also zeroes the base time
                    // already computed.
                    IsNeedUpdatePanelVersion = false;
                    updatetime = 0;
                }
            }

            return updatetime;
        }

        protected override async Task<TASK_RESULT> UpdatePanelAsync(JObject json)
        {
            var result = await UpdatePanelProcessAsync();

            // A status code of -1 from the callback overrides whatever task result was returned.
            if(this.status_code == -1)
            {
                await CreateUpdateLog(D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_FAILED_GET, this.current_apk_version, this.request_apk_version);
            }
            else
            { 
                await CreateUpdateLog(ConvertTaskResultToPrinterUpdateResult(result), this.current_apk_version, this.request_apk_version);
            }

            return result;
        }

        /// <summary>
        /// Polls device values once a second, up to 61 attempts; any mode other than APPLICATION
        /// counts as ready, while APPLICATION or a missing mode defers to the base readiness check.
        /// </summary>
        protected virtual async Task<bool> CheckPrinterReadyForPanelUpdateAsync()
        {
            int counter = 0;
            do
            {
                if (await GetDeviceIDValue())
                {
                    string? mode = Parameter.GetParameter($"{ParameterDeviceIDEnum.MODE}")?.ToString();
                    if (mode != null && mode != "APPLICATION")
                    {
                        return true;
                    }
                    else
                    {
                        return await CheckPrinterReadyForUpdateAsync();
                    }
                }
                await Task.Delay(1 * 1000);
                counter++;
            } while (counter <= 60);

            return false;
        }

        protected virtual async Task<byte[]> DownloadPanelAsync(JObject json)
        {
            var o = new D2CDiagnosticianObjectModel
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.READ_PANEL.ToString(),
                    ["value"] = new JObject
                    {
                        ["filename"] = this.apk_filename,
                        ["signature"] = json["signature"]
                    }
                }
            };

            // The model is serialized and parsed back so the request delegate receives a plain
            // JObject.
            JObject result = await D2CRequest(JsonParser.DeserializeObject<JObject>(JsonConvert.SerializeObject(o), true) ?? new JObject());

            // Only an explicit false result gives an empty array; a missing "content" decodes an
            // empty string, which also yields an empty array.
            if (result["result"]?.ToObject<bool>() == false)
                return Array.Empty<byte>();

            return Convert.FromBase64String(JsonParser.ToObject<string>(result["content"]) ?? string.Empty);
        }

        /// <summary>
        /// Same polling as the readiness check; in APPLICATION mode it asks to enter update mode
        /// and waits 5 seconds before returning that answer.
        /// </summary>
        protected virtual async Task<bool> EnterPanelUpdateModeAsync()
        {
            int counter = 0;
            do
            {
                if (await GetDeviceIDValue())
                {
                    string? mode = Parameter.GetParameter($"{ParameterDeviceIDEnum.MODE}")?.ToString();
                    if (mode != null && mode != "APPLICATION")
                    {
                        return true;
                    }
                    else
                    {
                        var result = await EnterUpdateModeAsync();
                        await Task.Delay(5 * 1000);
                        return result;
                    }
                }
                await Task.Delay(1 * 1000);
                counter++;
            } while (counter <= 60);

            return false;
        }

        protected virtual async Task<bool> ExecuteUpdatePanelAsync(byte[] apk_data)
        {
            // Fixed port number sent in the payload for the panel transfer.
            var port = 57602;

            string id = Guid.NewGuid().ToString();

            string fname = this.apk_filename;
            // Both separators are stripped in turn, so "dir\\sub/zpanel.apk" becomes "zpanel.apk".
            if(fname.Contains('\\'))
            {
                var fsplits = fname.Split(@"\");
                fname = fsplits[fsplits.Length - 1];
            }

            if(fname.Contains('/'))
            {
                var fsplits = fname.Split(@"/");
                fname = fsplits[fsplits.Length - 1];
            }

            // request_version comes from the base class and is sent next to the panel version and
            // size.
            JObject request = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(new RequestJsonModel
            {
                Key = RequestJsonModel.REQUEST_KEYS.ATTACHMENT,
                Value = new JObject
                {
                    ["type"] = "OUTPUT_DATA",
                    ["protocol"] = "panel",
                    ["data"] = new JObject
                    {
                        ["data"] = Convert.ToBase64String(apk_data),
                        ["port"] = port,
                        ["id"] = id,
                        ["rfw_version"] = this.request_version,
                        ["apk_version"] = this.request_apk_version,
                        ["apk_filename"] = fname,
                        ["apk_size"] = apk_data.Length
                    }
                }
            })) ?? new JObject();

            bool received_callback = false;
            bool send_result = false;
            // The callback may run later, so it sets flags captured by the closure that the loop
            // below polls.
            ModelRequest(request, (result, response) =>
            {
                received_callback = true;
                send_result = result;
                if (response.ContainsKey("reason"))
                {
                    // A present "reason" is kept as status_code; its absence resets the code to 0.
                    var code = JsonParser.ToObject<int>(response["reason"]);
                    this.status_code = code;
                }
                else
                {
                    this.status_code = 0;
                }
            });

            // Waits up to about 301 seconds for the callback; without one the delivery counts as
            // failed.
            int counter = 0;
            do
            {
                if (received_callback) break;
                await Task.Delay(1 * 1000);
                counter++;
            } while (counter <= 300);

            if (!received_callback)
                return false;

            return send_result;
        }

        /// <summary>
        /// Runs the base cleanup first, then resets every panel field so a later cycle starts
        /// without a stale package or flag.
        /// </summary>
        protected override void EndUpdate()
        {
            base.EndUpdate();

            IsNeedUpdatePanelVersion = false;
            this.request_apk_version = string.Empty;
            this.current_apk_version = string.Empty;
            this.apk_filename = string.Empty;

            this.status_code = 0;
            this.apk_data = Array.Empty<byte>();
        }

        /// <summary>
        /// Asks D2C for READ_PANEL_METADATA with the given filename and signature; the reply's
        /// "content" string is parsed as a JSON object.
        /// </summary>
        protected async Task<JObject?> ReadPanelMetadata(string filename, string signature)
        {
            var o = new D2CDiagnosticianObjectModel
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.READ_PANEL_METADATA.ToString(),
                    ["value"] = new JObject
                    {
                        ["filename"] = filename,
                        ["signature"] = signature
                    }
                }
            };

            JObject result = await D2CRequest(JsonParser.DeserializeObject<JObject>(JsonConvert.SerializeObject(o), true) ?? new JObject());

            if (result["result"]?.ToObject<bool>() == false)
                return null;

            return JsonParser.FromObject<JObject>(JsonParser.ToObject<string>(result["content"]));
        }

        /// <summary>
        /// Checks run in order, and the first failure picks the result: no update needed, missing
        /// binary, printer not ready, update mode not entered, delivery failed.
        /// </summary>
        private async Task<TASK_RESULT> UpdatePanelProcessAsync()
        {
            if (!IsNeedUpdatePanelVersion)
                return TASK_RESULT.PANEL_NO_NEED_UPDATE;

            if (this.apk_data.Length == 0)
                return TASK_RESULT.PANEL_FAILED_GET_BINARY;

            if (!await CheckPrinterReadyForPanelUpdateAsync())
                return TASK_RESULT.PANEL_PRINTER_STATE_ERROR;

            if (!await EnterPanelUpdateModeAsync())
                return TASK_RESULT.PANEL_PRINTER_STATE_ERROR;

            if (!await ExecuteUpdatePanelAsync(this.apk_data))
                return TASK_RESULT.PANEL_FAILED_UPDATE;

            return TASK_RESULT.PANEL_SUCCEED;
        }
    }
}

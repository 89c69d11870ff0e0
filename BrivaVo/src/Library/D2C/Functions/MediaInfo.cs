/*
 * Uploads the printer's preset setting names as a media-name list through the injected Request
 * delegate. In Direct mode Initialize sends the starting list; in any other mode it sets
 * sendRequest, and the upload waits until ExecuteConnectionSettingsChanged is called with Direct.
 * When mediaInfoEnable is true, each periodic tick runs a check at most every 30 seconds: it
 * rereads the names, compares them with mediaNameList and uploads on a change in Direct mode, or
 * sets sendRequest otherwise. mediaNameList is the cache of names last sent or loaded, shared by
 * all three paths. Machine ids with the "ER-642_" prefix always send a single empty name and skip
 * the periodic check.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.Library.D2C.Functions
{
    internal class MediaInfo : ID2CFunctions
    {
        private readonly Func<string> Machineid;
        private readonly Func<JObject, Task<JObject>> Request;
        private readonly PrinterParameter parameter;
        /// <summary>
        /// When false, periodic checks are off and every full upload ends with an extra
        /// empty-string entry.
        /// </summary>
        private readonly bool mediaInfoEnable;
        private PrinterConnectSettingsEnum printerConnectionSetting;
        private readonly Log _log;
        /// <summary>
        /// Filled by Initialize and the deferred upload before sending, whatever the result; the
        /// periodic path replaces it only after a successful upload.
        /// </summary>
        private List<string> mediaNameList = new List<string>();
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
        /// <summary>
        /// Set when an upload is due but the connection is not Direct; it is consumed once by
        /// ExecuteConnectionSettingsChanged.
        /// </summary>
        private bool sendRequest = false;
        public MediaInfo(
            Func<string> machineid,
            Func<JObject, Task<JObject>> request,
            PrinterParameter parameter,
            bool mediaInfoEnable,
            Log log)
        {
            Machineid = machineid;
            Request = request;
            this.parameter = parameter;
            this.mediaInfoEnable = mediaInfoEnable;
            _log = log;
        }

        public async Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            printerConnectionSetting = connectionSetting;
            // Outside Direct mode nothing is read or uploaded here, so mediaNameList stays empty
            // until a deferred upload or a successful periodic upload.
            if (printerConnectionSetting != PrinterConnectSettingsEnum.Direct)
            {
                sendRequest = true;
            }
            else
            {
                // For this prefix the list is a single empty string, and the cache is not filled.
                if (Machineid().StartsWith("ER-642_"))
                {
                    MediaInfoClass mediaInfo = new MediaInfoClass { Machineid = Machineid(), MediaName = new string[] { string.Empty } };
                    await UploadMediaInfo(mediaInfo);
                }
                else
                {
                    // Only the property values of the parameter object are used, not its names.
                    // For example {"a":"Plain","b":"","c":"Gloss"} gives ["Plain","Gloss"] because
                    // empty values are skipped. If the conversion yields null, nothing is
                    // uploaded.
                    JObject? presetSettingName = JsonParser.FromObject<JObject>(parameter.GetParameter($"{ParameterCommonEnum.PRESET_SETTING_NAME}"));
                    if (presetSettingName != null)
                    {
                        foreach (JToken presetSettingNameValue in presetSettingName.Values())
                        {
                            string? value = presetSettingNameValue.ToString();
                            if (value != null && !string.IsNullOrEmpty(value))
                            {
                                mediaNameList.Add(value);
                            }
                        }
                        // With mediaInfoEnable false the cache ends up as, for example,
                        // ["Plain","Gloss",""]; the periodic check never runs in that case, so the
                        // extra entry is never compared.
                        if (!mediaInfoEnable)
                        {
                            mediaNameList.Add(string.Empty);
                        }

                        MediaInfoClass mediaInfo = new MediaInfoClass { Machineid = Machineid(), MediaName = mediaNameList.ToArray() };
                        await UploadMediaInfo(mediaInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Always false, so no D2C key is handled by this class.
        /// </summary>
        public bool Matchd2cKey(string key)
        {
            return false;
        }

        public Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            return Task.CompletedTask;
        }

        public async Task ExecutePeriodicProcess()
        {
            if (!mediaInfoEnable || Machineid().StartsWith("ER-642_"))
                return;

            if (lastUpdateTime == DateTimeOffset.MinValue)
                return;

            // Strictly more than 30 seconds since the last check finished.
            if (30.0 < DateTimeOffset.Now.Subtract(lastUpdateTime).TotalSeconds)
            {
                // MinValue blocks re-entry while the comparison and upload below are running; the
                // interval is restarted even if anything inside throws.
                lastUpdateTime = DateTimeOffset.MinValue;
                try
                {
                    // The comparison and upload run on a thread-pool task; any exception reaches
                    // the finally and then the caller.
                    await Task.Run(async () =>
                    {
                        JObject? presetSettingName = JsonParser.FromObject<JObject>(parameter.GetParameter($"{ParameterCommonEnum.PRESET_SETTING_NAME}"));
                        List<string> currentMediaNameList = new List<string>();
                        if (presetSettingName != null)
                        {
                            foreach (JToken presetSettingNameValue in presetSettingName.Values())
                            {
                                string? value = presetSettingNameValue.ToString();
                                if (value != null && !string.IsNullOrEmpty(value))
                                {
                                    currentMediaNameList.Add(value);
                                }
                            }
                        }

                        bool isChange = false;
                        // A change is either a different count or any current name missing from
                        // the cache, so order is ignored: cache ["A","B"] and current ["B","A"]
                        // give no change, while ["A","B"] and ["A","C"] do.
                        if (mediaNameList.Count != currentMediaNameList.Count)
                        {
                            isChange = true;
                        }
                        foreach(string value in currentMediaNameList)
                        {
                            if (!mediaNameList.Contains(value))
                            {
                                isChange = true;
                                break;
                            }
                        }

                        if (isChange)
                        {
                            if (printerConnectionSetting == PrinterConnectSettingsEnum.Direct)
                            {
                                MediaInfoClass mediaInfo = new MediaInfoClass { Machineid = Machineid(), MediaName = currentMediaNameList.ToArray() };
                                JObject result = await UploadMediaInfo(mediaInfo);
                                // On a missing or false result the cache keeps the old names, so
                                // the same difference is found again and retried 30 seconds later.
                                if (result.ContainsKey("result") && Convert.ToBoolean(result["result"]))
                                {
                                    mediaNameList.Clear();
                                    mediaNameList.AddRange(currentMediaNameList);
                                }
                            }
                            else sendRequest = true;
                        }
                    }
                    );
                }
                finally
                {
                    lastUpdateTime = DateTimeOffset.Now;
                }
            }
        }

        public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            printerConnectionSetting = connectionSetting;
            if (printerConnectionSetting == PrinterConnectSettingsEnum.Direct)
            {
                if (sendRequest)
                {
                    // Cleared before the upload, so a failed or thrown upload is not retried by
                    // this path; only a later periodic change or another deferral sets it again.
                    sendRequest = false;
                    
                    if (Machineid().StartsWith("ER-642_"))
                    {
                        MediaInfoClass mediaInfo = new MediaInfoClass { Machineid = Machineid(), MediaName = new string[] { string.Empty } };
                        await UploadMediaInfo(mediaInfo);
                    }
                    else
                    {
                        JObject? presetSettingName = JsonParser.FromObject<JObject>(parameter.GetParameter($"{ParameterCommonEnum.PRESET_SETTING_NAME}"));
                        // If the names cannot be read, nothing is sent even though the flag is
                        // already cleared.
                        if (presetSettingName != null)
                        {
                            // The cache is replaced by the names read now.
                            mediaNameList.Clear();
                            foreach (JToken presetSettingNameValue in presetSettingName.Values())
                            {
                                string? value = presetSettingNameValue.ToString();
                                if (value != null && !string.IsNullOrEmpty(value))
                                {
                                    mediaNameList.Add(value);
                                }
                            }
                            if (!mediaInfoEnable)
                            {
                                mediaNameList.Add(string.Empty);
                            }

                            MediaInfoClass mediaInfo = new MediaInfoClass { Machineid = Machineid(), MediaName = mediaNameList.ToArray() };
                            await UploadMediaInfo(mediaInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes as {"machineid": ..., "medianame": [...]}.
        /// </summary>
        private class MediaInfoClass
        {
            [JsonProperty("machineid")]
            public string Machineid = string.Empty;
            [JsonProperty("medianame")]
            public string[] MediaName = Array.Empty<string>();
        }

        /// <summary>
        /// Unlike the status report, the machine id travels inside the value object. A failed
        /// result is logged and returned to the caller to inspect. Exceptions are rethrown without
        /// touching any timer, so the caller's own timer handling decides when the next try
        /// happens.
        /// </summary>
        private async Task<JObject> UploadMediaInfo(MediaInfoClass mediaInfo)
        {
            try
            {
                D2CDiagnosticianObjectModel request = new D2CDiagnosticianObjectModel { Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE };

                request.Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_MEDIA_INFO.ToString(),
                    ["value"] = JsonParser.FromObject<JObject>(mediaInfo)
                };

                JObject result = await Request(JsonParser.FromObject<JObject>(request) ?? new JObject());
                if (!result.ContainsKey("result") || !(JsonParser.ToObject<bool?>(result["result"]) ?? false))
                    _log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject { ["result"] = "failed", ["request"] = JsonConvert.SerializeObject(request), ["response"] = JsonConvert.SerializeObject(result) }));

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

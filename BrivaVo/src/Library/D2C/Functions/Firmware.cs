/*
 * Reports the printer's firmware version and panel version to a remote service through the
 * injected Request delegate, tagging each call with the id returned by Machineid. The same read,
 * format and upload sequence runs in four places: at initialization, on a change of either watched
 * parameter, once a day from the periodic hook, and when the connection switches to ONLINE. While
 * the connection setting is not ONLINE, each of those paths sets sendRequest instead of sending,
 * and ExecuteConnectionSettingsChanged consumes that flag to send once on going ONLINE. Firmware
 * strings are normalized by FormatFirmwareVersion, and panel strings must parse as a
 * System.Version.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrivaVo.Common.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Library.D2C;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System.Text.RegularExpressions;
using BrivaVo.Common.Utility;
using BrivaVo.Common;

namespace BrivaVo.Library.D2C.Functions
{
    internal class Firmware : ID2CFunctions
    {
        private readonly Func<string> Machineid;
        private readonly Func<JObject, Task<JObject>> Request;
        private readonly PrinterParameter parameter;
        private PrinterConnectSettingsEnum printerConnectionSetting;
        /// <summary>
        /// Pending-upload flag. It is set whenever an upload was due while not ONLINE, and it is
        /// cleared in ExecuteConnectionSettingsChanged just before the deferred upload runs.
        /// </summary>
        private bool sendRequest = false;
        private readonly Log _log;

        /// <summary>
        /// Parameter-change events stamped earlier than this time are ignored by
        /// ExexuteParameterChangeProcess.
        /// </summary>
        private System.DateTimeOffset lastParameterChangeGetTime = DateTimeOffset.MinValue;
        /// <summary>
        /// Starts at construction time, so the first daily upload comes one day after creation. The
        /// value MinValue marks a periodic run that is still in progress.
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;

        public Firmware(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
        {
            this.Machineid = machineid;
            this.Request = request;
            this.parameter = parameter;
            this._log = log;
        }

        /// <summary>
        /// When ONLINE, both versions are sent at once. Otherwise only the pending flag is set, and
        /// the upload waits until the connection switches to ONLINE.
        /// </summary>
        public async Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;
            if(this.printerConnectionSetting == PrinterConnectSettingsEnum.ONLINE)
            {
                //emlFirmwareVersionを取得し、ファームウェアのバージョンをアップロード
                var versionString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.VER}")?.ToString();
                if (versionString != null)
                {
                    // FormatFirmwareVersion returns null when the string does not begin with
                    // digits, a separator and digits. In that case only the firmware upload is
                    // skipped, and the panel version is still tried.
                    var firmwareVersionString = this.FormatFirmwareVersion(versionString);
                    if (firmwareVersionString != null)
                    {
                        var className = new FirmwareClass
                        {
                            Version = firmwareVersionString,
                        };

                        await this.UploadFirmwareVersion(className);
                    }
                }

                //パネルのバージョンをアップロード
                var panelString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.PANEL}")?.ToString();
                // Version.TryParse needs two to four dot-separated numeric parts. So "1.2.3"
                // yields 1.2.3, while "3" or "3.a" fails, and the panel upload is skipped.
                if (panelString != null && Version.TryParse(panelString, out Version panelVersion) && panelVersion != null)
                {
                    var className = new PanelClass
                    {
                        Version = panelVersion,
                    };

                    await this.UploadPanelVersion(className);
                }
            }
            else
            {
                this.sendRequest = true;
            }
        }

        /// <summary>
        /// Returns true only for the VER and PANEL parameter names, so changes to those two are
        /// routed to this class.
        /// </summary>
        public bool Matchd2cKey(string key)
        {
            if ((new string[] {
                $"{ParameterDeviceIDEnum.VER}",
                $"{ParameterDeviceIDEnum.PANEL}"}).Contains(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both versions are re-read from the parameter store and re-sent, whichever key changed.
        /// The key and value arguments themselves are not consulted.
        /// </summary>
        public async Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            //現在のパラメータの取得時刻はlastParameterChangeGetTimeより前か
            if (dateTime < lastParameterChangeGetTime)
            {
                return;
            }

            // Offline changes are not sent now. They only mark a pending upload for the next
            // switch to ONLINE.
            if (this.printerConnectionSetting != PrinterConnectSettingsEnum.ONLINE)
            {
                this.sendRequest = true;
                return;
            }

            //emlFirmwareVersionを取得し、ファームウェアのバージョンをアップロード
            var versionString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.VER}")?.ToString();
            if (versionString != null)
            {
                var firmwareVersionString = this.FormatFirmwareVersion(versionString);
                if (firmwareVersionString != null)
                {
                    var className = new FirmwareClass
                    {
                        Version = firmwareVersionString,
                    };

                    await this.UploadFirmwareVersion(className);
                }
            }

            //パネルのバージョンをアップロード
            var panelString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.PANEL}")?.ToString();
            if (panelString != null && Version.TryParse(panelString, out Version panelVersion) && panelVersion != null)
            {
                var className = new PanelClass
                {
                    Version = panelVersion,
                };

                await this.UploadPanelVersion(className);
            }
        }

        public async Task ExecutePeriodicProcess()
        {
            // MinValue is set below while an upload is being awaited, so overlapping periodic
            // calls return here instead of sending twice.
            if (lastUpdateTime == DateTimeOffset.MinValue)
            {
                return;
            }

            // For example, with the last update on Monday at 09:00, the first call on or after
            // Tuesday at 09:00 passes this check.
            if (DateTimeOffset.Now.Subtract(this.lastUpdateTime).TotalDays >= 1) //1日経過すれば
            {
                if (this.printerConnectionSetting != PrinterConnectSettingsEnum.ONLINE)
                {
                    this.sendRequest = true;
                    // The day is restarted while offline, so the pending flag is raised once per
                    // day rather than on every tick.
                    lastUpdateTime = DateTimeOffset.Now;
                    return;
                }

                // Marks the run as in progress before the awaits, and this blocks reentry until
                // the finally block runs.
                lastUpdateTime = DateTimeOffset.MinValue;

                try
                {
                    //emlFirmwareVersionを取得し、ファームウェアのバージョンをアップロード
                    var versionString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.VER}")?.ToString();
                    if (versionString != null)
                    {
                        var firmwareVersionString = this.FormatFirmwareVersion(versionString);
                        if (firmwareVersionString != null)
                        {
                            var className = new FirmwareClass
                            {
                                Version = firmwareVersionString,
                            };

                            await this.UploadFirmwareVersion(className);
                        }
                    }

                    //パネルのバージョンをアップロード
                    var panelString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.PANEL}")?.ToString();
                    if (panelString != null && Version.TryParse(panelString, out Version panelVersion) && panelVersion != null)
                    {
                        var className = new PanelClass
                        {
                            Version = panelVersion,
                        };

                        await this.UploadPanelVersion(className);
                    }
                }
                finally
                {
                    // Runs even if an upload throws, so the timer restarts and the class does not
                    // stay stuck at MinValue.
                    lastUpdateTime = DateTimeOffset.Now;
                }
            }
        }

        /// <summary>
        /// Wraps the firmware object in a D2CINVOKE envelope that carries the operation name, the
        /// machine id and the serialized version. It then sends the envelope and returns the raw
        /// response.
        /// </summary>
        private async Task<JObject> UploadFirmwareVersion(FirmwareClass Firmware)
        {
            var sendData = new D2CDiagnosticianObjectModel() 
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                { 
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_FIRMWARE_VERSION.ToString(),
                    ["machineid"] = this.Machineid(),
                    ["value"] = JsonParser.FromObject<JObject>(Firmware),
                },
            };

            // If serialization yields null, an empty object is sent instead, so Request never
            // receives null.
            var ret = await this.Request(JsonParser.FromObject<JObject>(sendData) ?? new JObject());
            // Success requires a "result" entry that converts to true. A missing, false or null
            // result logs the request and the response at Info level.
            if(ret.ContainsKey("result") && JsonParser.ToObject<bool?>(ret["result"]) == true)
            {
                //成功したら
            }
            else
            {
                //失敗したら
                _log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject
                {
                    ["result"] = "failed",
                    ["request"] = JsonConvert.SerializeObject(sendData),
                    ["response"] = JsonConvert.SerializeObject(ret)
                }));
            }

            return ret;
        }

        private async Task<JObject> UploadPanelVersion(PanelClass panel)
        {
            var sendData = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_PANEL_VERSION.ToString(),
                    ["machineid"] = this.Machineid(),
                    ["value"] = JsonParser.FromObject<JObject>(panel),
                },
            };

            // Unlike the firmware upload, the response here is returned without being checked or
            // logged.
            var ret = await this.Request(JsonParser.FromObject<JObject>(sendData) ?? new JObject());

            return ret;
        }

        /// <summary>
        /// Every new setting is stored. An upload happens only on a switch to ONLINE while a
        /// deferred upload is pending.
        /// </summary>
        public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;
            if (this.printerConnectionSetting == PrinterConnectSettingsEnum.ONLINE)
            {
                if (this.sendRequest)
                {
                    // The flag is cleared before sending, so a failed or skipped upload is not
                    // queued again by this path.
                    this.sendRequest = false;

                    //emlFirmwareVersionを取得し、ファームウェアのバージョンをアップロード
                    var versionString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.VER}")?.ToString();
                    if (versionString != null)
                    {
                        var firmwareVersionString = this.FormatFirmwareVersion(versionString);
                        if (firmwareVersionString != null)
                        {
                            var className = new FirmwareClass
                            {
                                Version = firmwareVersionString,
                            };

                            await this.UploadFirmwareVersion(className);
                        }
                    }

                    //パネルのバージョンをアップロード
                    var panelString = this.parameter.GetParameter($"{ParameterDeviceIDEnum.PANEL}")?.ToString();
                    if (panelString != null && Version.TryParse(panelString, out Version panelVersion) && panelVersion != null)
                    {
                        var className = new PanelClass
                        {
                            Version = panelVersion,
                        };

                        await this.UploadPanelVersion(className);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the leading digits and the first group of digits after a comma or dot, and pads a
        /// one-digit minor part with zero. For example, "1.5" gives "1.50", "2,13" gives "2.13",
        /// "1.5.3" gives "1.50", "10.123" gives "10.123", and "v1.05" gives null because major is
        /// anchored at the start.
        /// </summary>
        private string FormatFirmwareVersion(string originalVersion)
        {
            Match m = Regex.Match(originalVersion, @"(?<major>^[0-9]+)[,.](?<minor>[0-9]+)");
            if(m.Success && m.Groups["major"].Value != null && m.Groups["minor"].Value != null)
            {
                string hostVersion = m.Groups["major"].Value + "." + m.Groups["minor"].Value;

                //minorは2桁でない場合があるので「「v.05」または「.5」」なら「.50」にする
                if (m.Groups["minor"].Value.Length == 1)
                {
                    hostVersion += "0";
                }

                return hostVersion;
            }

            return null;
        }

        [JsonObject("Firmwareclass")]
        class FirmwareClass
        {
            /// <summary>
            /// Serialized as {"version": "..."}. The "0.00" default is replaced before every upload
            /// in this class.
            /// </summary>
            [JsonProperty("version")] public string Version = "0.00";
        }

        [JsonObject("Panelclass")]
        class PanelClass
        {
            [JsonProperty("version")] public Version Version = new Version(0, 0, 0, 0);
        }
    }
}

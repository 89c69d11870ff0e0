/*
 * Reports this host's MAC address, assembly version and the printer's broadcast and UI state
 * indexes upstream, at most about once every 60 seconds, while the printer is connected and the
 * connection setting is Direct. Initialize fills the fixed fields of one shared item model. Each
 * periodic tick checks its guards, refreshes the two indexes from the parameters, wraps the item
 * and sends it through the injected Request delegate. lastUpdateTime is both the interval timer
 * and an in-progress marker (MinValue). The key-matching and parameter-change hooks do nothing,
 * and a connection-setting change is only stored.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace BrivaVo.Library.D2C.Functions
{
    internal class LatestStatus : ID2CFunctions
    {
        protected readonly Func<string> Machineid;
        protected readonly Func<JObject, Task<JObject>> Request;
        protected readonly Func<PrinterConnectStatusEnum> ConnectStatus;
        protected readonly Func<PrinterDisplayStatusEnum> DisplayStatus;
        protected readonly PrinterParameter parameter;
        private PrinterConnectSettingsEnum printerConnectionSetting;
        private readonly Log _log;
        private UpdateItemModel updateItem = new();
        /// <summary>
        /// Starts at construction time, so the first report waits until 60 seconds after the object
        /// is built rather than going out at startup.
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
        public LatestStatus(
            Func<string> machineid,
            Func<JObject, Task<JObject>> request,
            PrinterParameter parameter,
            Func<PrinterConnectStatusEnum> connectStatus,
            Func<PrinterDisplayStatusEnum> displayStatus,
            Log log)
        {
            Machineid = machineid;
            Request = request;
            this.parameter = parameter;
            ConnectStatus = connectStatus;
            DisplayStatus = displayStatus;
            _log = log;
        }

        public Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            // MacAddress and DLLVersion are set only here; the periodic step overwrites just the
            // two indexes, so these values are reused by every report. Without a call to
            // Initialize they stay empty strings.
            updateItem.MacAddress = GetMacAddressFromNetworkInterface();
            updateItem.DLLVersion = GetType()?.Assembly.GetName()?.Version?.ToString() ?? "1.0.0.0";
            printerConnectionSetting = connectionSetting;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Always false, so no D2C key is handled by this class.
        /// </summary>
        public virtual bool Matchd2cKey(string key)
        {
            return false;
        }

        public virtual Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The new setting is only stored; it takes effect on the next periodic tick.
        /// </summary>
        public virtual Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            printerConnectionSetting = connectionSetting;
            return Task.CompletedTask;
        }
        
        public virtual async Task ExecutePeriodicProcess()
        {
            if (lastUpdateTime == DateTimeOffset.MinValue)
                return;
            // Reports are skipped unless the printer is connected and able to communicate; the
            // timer is not reset, so the first eligible tick sends at once.
            if (ConnectStatus.Invoke() != PrinterConnectStatusEnum.Connected)
                return;
            if (DisplayStatus.Invoke() == PrinterDisplayStatusEnum.CannotCommunication)
                return;

            // Strictly more than 60 seconds: with the last update at t=0, a tick at t=60 gives
            // 60.0 and is skipped, and a tick at t=61 sends. While the setting is not Direct the
            // timer keeps aging, so a report goes out on the first tick after switching to Direct.
            if (60.0 < DateTimeOffset.Now.Subtract(lastUpdateTime).TotalSeconds && printerConnectionSetting == PrinterConnectSettingsEnum.Direct)
            {
                // Convert.ToUInt32 limits both indexes to the uint range even though the model
                // fields are ulong; a value that is negative, too large or not numeric throws and
                // stops this tick.
                updateItem.BroadcastIndex = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.LAST_BROADCAST_INDEX}"));
                updateItem.StateIndex = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.UI_STATE_INDEX}"));
                // The same updateItem instance is serialized each time, carrying the values from
                // Initialize plus the fresh indexes.
                UpdateParameterModel updateParameter = new UpdateParameterModel { Items = updateItem };
                await UploadUpdateParameter(updateParameter);
            }
        }

        private async Task<JObject> UploadUpdateParameter(UpdateParameterModel Parameter)
        {
            try
            {
                // Cleared before the request so that a periodic tick arriving while this upload is
                // in flight sees MinValue and returns early; if the request throws, it is reset
                // in the catch so that a later tick can report again.
                lastUpdateTime = DateTimeOffset.MinValue;

                D2CDiagnosticianObjectModel request = new D2CDiagnosticianObjectModel { Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE };

                request.Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_LATEST_STATUS.ToString(),
                    ["machineid"] = Machineid(),
                    ["value"] = JsonParser.FromObject<JObject>(Parameter)
                };

                // If serializing the envelope yields null, an empty JObject is sent instead.
                JObject result = await Request(JsonParser.FromObject<JObject>(request) ?? new JObject());
                // A missing, null or false "result" is only logged with the full request and
                // response; no exception is raised, and the timer is still restarted below, so the
                // next attempt comes 60 seconds later.
                if (!result.ContainsKey("result") || !(JsonParser.ToObject<bool?>(result["result"]) ?? false))
                    _log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject { ["result"] = "failed", ["request"] = JsonConvert.SerializeObject(request), ["response"] = JsonConvert.SerializeObject(result) }));

                lastUpdateTime = DateTimeOffset.Now;

                return result;
            }
            catch (Exception ex)
            {
                // The interval restarts even on failure, then the exception goes back to
                // ExecutePeriodicProcess's caller.
                lastUpdateTime = DateTimeOffset.Now;
                throw ex;
            }
        }

        [JsonObject("DeviceStatus")]
        private class UpdateItemModel
        {
            [JsonProperty("broadcastindex")]
            public ulong BroadcastIndex;
            [JsonProperty("stateindex")]
            public ulong StateIndex;
            [JsonProperty("macaddress")]
            public string MacAddress = string.Empty;
            [JsonProperty("dllversion")]
            public string DLLVersion = string.Empty;
        }
        private class UpdateParameterModel
        {
            [JsonProperty("items")]
            public UpdateItemModel Items = new UpdateItemModel();
        }

        /// <summary>
        /// Takes the first interface, in the order the system lists them, that is up, not Unknown
        /// or Loopback, and has a non-empty physical address, and returns that address as
        /// PhysicalAddress.ToString formats it (hex digits without separators). Returns an empty
        /// string when none qualifies.
        /// </summary>
        private string GetMacAddressFromNetworkInterface()
        {
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.OperationalStatus == OperationalStatus.Up &&
                    n.NetworkInterfaceType != NetworkInterfaceType.Unknown &&
                    n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    !string.IsNullOrEmpty(n.GetPhysicalAddress().ToString()))
                {
                    return n.GetPhysicalAddress().ToString();
                }
            }

            return string.Empty;
        }
    }
}

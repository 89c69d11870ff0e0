/*
 * Configures a cloud-upload diagnostician for one printer model by building its fixed list of
 * eleven data-collection function objects. The base class receives the invoke, accessor, request
 * and status delegates. Every function then shares the same machine ID getter, the base's Request
 * member, the parameter store and the log. Some functions also get status getters, and one also
 * gets the parameter history source.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.BD.D2C.Functions;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Library;
using BrivaVo.Library.D2C;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System;
using System.Threading.Tasks;

namespace BrivaVo.BD.D2C
{
    /// <summary>
    /// Diagnostician for this model; it fixes the set of data kinds uploaded to the cloud.
    /// </summary>
    public class BDD2CDiagnostician : UICommandD2CDiagnostician
    {
        /// <summary>
        /// The machine ID and log are not passed to the base, so only the function objects use
        /// them. The machine ID stays a delegate rather than a fixed value. The raw requestFunc
        /// goes to the base and also straight to UIInkConsumption, while the other functions use
        /// Request.
        /// </summary>
        public BDD2CDiagnostician(Func<JObject, Task<JObject>> d2cInvokeFunction,
            ILocalResourceAccessor accessor,
            Func<JObject, Action<bool, JObject>, bool> requestFunc,
            Func<string> machineid,
            PrinterParameter parameter,
            Func<PrinterDisplayStatusEnum> getDisplayStatus,
            Func<PrinterConnectStatusEnum> getConnectStatus,
            Log log) : base(d2cInvokeFunction, accessor, requestFunc, getDisplayStatus, getConnectStatus)
        {
            // Replaces the function list after the base constructor has run; each entry gets the
            // same machine ID getter, Request and parameter store.
            d2cFunctions = new ID2CFunctions[]
            {
                new EventLog(machineid, Request, parameter, log),
                new Firmware(machineid, Request, parameter, log),
                new InkSlotInfo(machineid, Request, parameter, log),
                new JobLog(machineid, Request, parameter, GetDisplayStatus, log),
                new MediaInfo(machineid, Request, parameter, true, log:log),
                new BDParamChangeLog(machineid, Request, parameter, log:log),

                new ParamFile(machineid, Request, GetAllParamAndHistoryParam, parameter, GetDisplayStatus, GetConnectStatus, log:log),
                new PrintingJob(machineid, Request, parameter, log),
                new UIInkConsumption(machineid, Request, parameter, requestFunc, GetDisplayStatus, log),
                new BDNotificationParamChangeLog(machineid, Request, parameter, log),
                new LatestStatus(machineid, Request, parameter, GetConnectStatus, GetDisplayStatus, log),
            };
        }
    }
}

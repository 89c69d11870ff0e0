/*
 * Builds the BN2 diagnostician: the constructor forwards the invoke function, resource accessor,
 * request function and the two status getters to UICommandD2CDiagnostician, then fills
 * d2cFunctions with eleven function objects. Each object gets the same machine id getter, Request,
 * PrinterParameter and Log.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.BN2.D2C.Functions;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Library;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System;
using System.Threading.Tasks;

namespace BrivaVo.BN2.D2C
{
    public class BN2D2CDiagnostician : UICommandD2CDiagnostician
    {
        /// <summary>
        /// machineid, parameter and log are not passed to the base constructor; they are used only
        /// for the function objects built below.
        /// </summary>
        public BN2D2CDiagnostician(
            Func<JObject, Task<JObject>> d2cInvokeFunction,
            ILocalResourceAccessor accessor,
            Func<JObject, Action<bool, JObject>, bool> requestFunc,
            Func<string> machineid,
            PrinterParameter parameter,
            Func<PrinterDisplayStatusEnum> getDisplayStatus,
            Func<PrinterConnectStatusEnum> getConnectStatus,
            Log log)
            : base(d2cInvokeFunction, accessor, requestFunc, getDisplayStatus, getConnectStatus)
        {
            // This body runs after the base constructor, so the base members passed here, such as
            // Request and GetDisplayStatus, belong to an already constructed base;
            // UIInkConsumption also gets requestFunc directly.
            d2cFunctions = new Library.D2C.ID2CFunctions[]
            {
                new EventLog(machineid, Request, parameter, log),
                new InkSlotInfo(machineid, Request, parameter, log),
                new JobLog(machineid, Request, parameter ,GetDisplayStatus, log),
                new MediaInfo(machineid, Request, parameter, true, log),
                new BN2ParamChangeLog(machineid, Request, parameter, log),
                new ParamFile(machineid, Request, GetAllParamAndHistoryParam, parameter, GetDisplayStatus, GetConnectStatus, log),
                new PrintingJob(machineid, Request, parameter, log),
                new Firmware(machineid, Request, parameter, log),
                new UIInkConsumption(machineid, Request, parameter, requestFunc, GetDisplayStatus, log),
                new BN2NotificationParamChangeLog(machineid, Request, parameter, log),
                new LatestStatus(machineid, Request, parameter, GetConnectStatus, GetDisplayStatus, log)
            };
        }
    }
}

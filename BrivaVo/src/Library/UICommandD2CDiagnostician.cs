/*
 * Extends D2CDiagnostician so that its parameter fetch sends two UI commands, GET_ALL_PARAM and
 * GET_ALL_HISTORY_PARAM, through ModelRequest. It reports success only when both callbacks report
 * success. It also holds two delegates, supplied at construction, that give the printer's display
 * and connection status on demand.
 */
namespace BrivaVo.Library
{
    using Newtonsoft.Json.Linq;
    using BrivaVo.Common;
    using BrivaVo.Common.Interface;
    using BrivaVo.Common.Utility;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// D2Cを実施するクラス
    /// 各機能からはこのクラスを経由する
    /// </summary>
    public class UICommandD2CDiagnostician : D2CDiagnostician
    {

        private Func<PrinterDisplayStatusEnum> GetPrinterDisplayStatus;
        private Func<PrinterConnectStatusEnum> GetPrinterConnectStatus;

        /// <summary>
        /// The base stores the invoker, accessor and request delegate. This constructor keeps only
        /// the two status delegates, which are called on each status query rather than cached.
        /// </summary>
        public UICommandD2CDiagnostician(Func<JObject, Task<JObject>> d2cInvokeFunction, ILocalResourceAccessor accessor, Func<JObject, Action<bool, JObject>, bool> requestFunc, Func<PrinterDisplayStatusEnum> GetPrinterDisplayStatus, Func<PrinterConnectStatusEnum> GetPrinterConnectStatus) : base(d2cInvokeFunction, accessor, requestFunc)
        {
            this.GetPrinterDisplayStatus = GetPrinterDisplayStatus;
            this.GetPrinterConnectStatus = GetPrinterConnectStatus;
        }

        protected override async Task<bool> GetAllParamAndHistoryParam()
        {
            var actionComplete_Param = false;
            var actionResult_Param = false;
            var actionComplete_HistoryParam = false;
            var actionResult_HistoryParam = false;

            var get_all_param_request = JsonParser.FromObject<JObject>(new RequestJsonModel
            {
                Key = RequestJsonModel.REQUEST_KEYS.UI_COMMAND,
                Value = new JObject { ["type"] = "UI_COMMAND", ["argument"] = "GET_ALL_PARAM" },
            });

            if (get_all_param_request == null)
            {
                return false;
            }

            // If the first request is taken, the second is sent right away without waiting for the
            // first callback, so both can be outstanding at once.
            if(!this.ModelRequest(get_all_param_request, (result, detals) => { actionComplete_Param = true; actionResult_Param = result; }))
            {
                return false;
            }

            var get_all_history_param_request = JsonParser.FromObject<JObject>(new RequestJsonModel
            {
                Key = RequestJsonModel.REQUEST_KEYS.UI_COMMAND,
                Value = new JObject { ["type"] = "UI_COMMAND", ["argument"] = "GET_ALL_HISTORY_PARAM" },
            });

            if (get_all_history_param_request == null)
            {
                return false;
            }

            // If the second request is not taken, the method returns false while the first may
            // still be running, and the first result is dropped.
            if (!this.ModelRequest(get_all_history_param_request, (result, detals) => { actionComplete_HistoryParam = true; actionResult_HistoryParam = result; }))
            {
                return false;
            }

            // Polls once a second until both callbacks have run. Their detail objects are ignored.
            while (!actionComplete_Param || !actionComplete_HistoryParam)
            {
                await Task.Delay(1000); // Delay用のTaskを利用しないとスレッドが詰まってしまう
            }

            // Both must succeed: a true result paired with a false one gives false.
            return actionResult_Param && actionResult_HistoryParam;
        }

        /// <summary>
        /// プリンター表示ステータスの取得
        /// </summary>
        /// <returns></returns>
        protected PrinterDisplayStatusEnum GetDisplayStatus()
        {
            // UICommandクラスでイベント駆動
            return this.GetPrinterDisplayStatus();
        }

        /// <summary>
        /// プリンターコネクションステータスの取得
        /// </summary>
        /// <returns></returns>
        protected PrinterConnectStatusEnum GetConnectStatus()
        {
            // UICommandクラスでイベント駆動
            return this.GetPrinterConnectStatus();
        }

    }
}

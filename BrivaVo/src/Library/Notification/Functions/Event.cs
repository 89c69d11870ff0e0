/*
 * Turns a change of the printer's UI-state parameter into an outgoing notification. The
 * diagnostician calls MatchNotificationKey with the changed key and, on a match, calls
 * ExecuteNotifyInvoker. That method reads the current UI state, detail and sequence from the
 * shared PrinterParameter. For certain state combinations it posts a NotifyUIStateModel through
 * the injected notify delegate after a five-second delay.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaVo.Library.Notification.Functions
{
    public class Event : INotificationFunctions
    {
        private readonly Func<JObject, Task<bool>> _notify;
        private readonly PrinterParameter _parameters;
        /// <summary>
        /// Null until the first invocation, which only records the state here and sends nothing;
        /// later calls go on to the checks below.
        /// </summary>
        private ushort? pastUIState = null;

        public Event(Func<JObject, Task<bool>> notify, PrinterParameter parameters)
        {
            _notify = notify;
            _parameters = parameters;
        }

        /// <summary>
        /// 通知の発行
        /// </summary>
        public async void ExecuteNotifyInvoker(string machineid, string key, object value, DateTimeOffset dateTime)
        {
            // The values come from the shared parameters, not from the passed value, so the stored
            // state at call time decides what is sent.
            ushort ui_state = Convert.ToUInt16(_parameters.GetParameter($"{ParameterCommonEnum.UI_STATE}"));
            if (pastUIState == null)
            {
                pastUIState = ui_state;
                return;
            }

            ushort ui_detail = Convert.ToUInt16(_parameters.GetParameter($"{ParameterCommonEnum.UI_DETAIL}"));
            uint ui_sequence = Convert.ToUInt32(_parameters.GetParameter($"{ParameterCommonEnum.UI_SEQUENCE}"));

            if (ui_state == 0)
            {
                return;
            }

            bool isSending = false;
            // Sending happens for UI state 8 or 9 with any detail, or for state 5 only with detail
            // 12; for example, state 5 with detail 3 sends nothing.
            if (ui_state == 8 || ui_state == 9)
            {
                isSending = true;
            }
            else if (ui_state == 5 && ui_detail == 12)
            {
                isSending = true;
            }

            if (isSending)
            {
                // The method is async void, so the caller regains control at this await and the
                // delegate's Task is discarded. A null from FromObject becomes an empty JObject.
                await Task.Delay(5000);
                _ = _notify.Invoke(JsonParser.FromObject<JObject>(new NotifyUIStateModel(machineid, ui_state, ui_detail, ui_sequence)) ?? new JObject());
            }

            return;
        }

        /// <summary>
        /// 通知対象キーか
        /// </summary>
        /// <param name="key">パラメータキー</param>
        /// <returns>
        /// true：通知対象キー
        /// false:通知対象外キー
        /// </returns>
        public virtual bool MatchNotificationKey(string key)
        {
            // Only the UI_STATE_INDEX key matches, by exact string comparison.
            if (new string[] { ParameterCommonEnum.UI_STATE_INDEX.ToString() }.Contains(key))
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * Routes incoming JSON messages to notifications sent through an injected notify delegate. Request
 * accepts a diagnostician message and, for the NOTIFICATIONINVOKE key, passes its value to
 * NotificationInvoke. That starts the firmware-update-result path on a background task, which maps
 * either a hex notifytype or a numeric modelresult to a NOTIFY_TYPE and sends it via
 * NotifyUpdateResultInfo. ParameterChange is the other entry point: it deserializes a changed
 * parameter and fans it out to each registered INotificationFunctions whose key matches. The
 * machine ID is fetched from its delegate at each send.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Notification.Functions;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace BrivaVo.Library.Notification
{
    public class NotificationDiagnostician
    {
        private Func<JObject, Task<bool>> _notify;
        private readonly Func<string> MachineID;
        private readonly PrinterParameter _printerParameter;
        /// <summary>
        /// Left null by this class, so ParameterChangeInvoke returns at once until a derived class
        /// fills the array.
        /// </summary>
        protected INotificationFunctions[]? notifications;

        public NotificationDiagnostician(Func<JObject, Task<bool>> notify_action, Func<string> machineid, PrinterParameter printerParameter) : base()
        {
            _notify = notify_action;
            MachineID = machineid;
            _printerParameter = printerParameter;
        }

        /// <summary>
        /// Returns true when the message parses and has the NOTIFICATIONINVOKE key. True means the
        /// message was accepted, not that a notification went out, because the send continues on a
        /// background task.
        /// </summary>
        public bool Request(JObject json)
        {
            if (JsonParser.ToObject<NotificationDiagnosticianObjectModel>(json) is NotificationDiagnosticianObjectModel model)
            {
                if (model.Key == NotificationDiagnosticianObjectModel.NOTIFICATION_DIAGNOSTICIAN_KEYS.NOTIFICATIONINVOKE)
                {
                    NotificationInvoke(model.Value);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 機能通知要求
        /// </summary>
        /// <param name="json">Json</param>
        protected void NotificationInvoke(JObject json)
        {
            // Only UPLOAD_FIRMWARE_UPDATE_RESULT is acted on; any other key returns without doing
            // anything.
            if (json.ToObject<NotifyInvokeModel>() is NotifyInvokeModel model)
            {
                if (model.Key == NOTIFY_INVOKE_KEY.UPLOAD_FIRMWARE_UPDATE_RESULT)
                {
                    // Started with Task.Run and not awaited, so Request returns before the
                    // notification is sent, and exceptions inside it do not reach the caller.
                    _ = Task.Run(async () =>
                    {
                        await NotifyUpdateResultInfoInvoke(model.Value);
                    });
                }
            }
        }

        /// <summary>
        /// パラメータ変更
        /// </summary>
        /// <param name="obj">変更パラメータのJObject</param>
        public void ParameterChange(JObject obj)
        {
            // An unparsable object falls back to a default model, and a null value becomes an
            // empty string, so the functions are still consulted instead of the call aborting.
            ChangedParameterModel cpm = JsonParser.ToObject<ChangedParameterModel>(obj) ?? new ChangedParameterModel();
            ParameterChangeInvoke(cpm.Key, cpm.Value ?? "", cpm.ChangeDatetime);
        }

        /// <summary>
        /// パラメータ変更要求
        /// </summary>
        /// <param name="key">変更パラメータキー</param>
        /// <param name="value">変更パラメータ値</param>
        /// <param name="dateTime">変更発生日時</param>
        protected virtual void ParameterChangeInvoke(string key, object value, DateTimeOffset dateTime)
        {
            if (notifications == null)
            {
                return;
            }
            // Each function is checked in array order, and the machine ID delegate is invoked once
            // for every function that matches.
            foreach (INotificationFunctions func in notifications)
            {
                if (func.MatchNotificationKey(key))
                {
                    func.ExecuteNotifyInvoker(MachineID.Invoke(), key, value, dateTime);
                }
            }
        }

        #region MediaService

        /// <summary>
        /// メディアサービスへの通知
        /// </summary>
        /// <param name="notifytype">通知種別</param>
        /// <param name="machineid">マシンID</param>
        public async Task NotifyUpdateResultInfo(string machineid, NOTIFY_TYPE notifytype)
        {
            // Only types from 0x30000 to 0x300FF inclusive are forwarded; others return without
            // sending. The delegate's bool result is awaited but not inspected.
            if ((int)notifytype is < 0x30000 or > 0x300FF)
            {
                return;
            }
            // メディアサービスへの通知
            await _notify.Invoke(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, (int)notifytype, "update")) ?? new JObject());
        }

        /// <summary>
        /// プリンタより送られてきた値を仕分けして通知
        /// </summary>
        /// <param name="obj">プリンタより送られてきた値</param>
        protected virtual async Task NotifyUpdateResultInfoInvoke(JObject obj)
        {
            // When both keys are present, notifytype takes precedence and modelresult is ignored.
            if (obj.ContainsKey("notifytype"))
            {
                string notifytype = obj["notifytype"]?.ToString() ?? string.Empty;
                int notifytype_int;
                // Stripping the 0x prefix lets both "0x30001" and "30001" parse as hex to 196609.
                if (notifytype.Contains("0x"))
                {
                    string parsing = notifytype;
                    notifytype = parsing[2..];
                }

                // A value that is not valid hex after stripping, such as one with a sign, stops
                // here without sending.
                if (!int.TryParse(notifytype, NumberStyles.HexNumber, null, out notifytype_int))
                {
                    return;
                }

                // The parsed number is sent only if it equals a declared NOTIFY_TYPE member; the
                // first equal member is sent and the loop stops.
                foreach (NOTIFY_TYPE item in Enum.GetValues(typeof(NOTIFY_TYPE)))
                {
                    if (notifytype_int == (int)item)
                    {
                        await NotifyUpdateResultInfo(MachineID.Invoke(), item);
                        break;
                    }
                }
            }
            else if (obj.ContainsKey("modelresult"))
            {
                // UIからのメッセージから通知
                if (!int.TryParse(obj["modelresult"]?.ToString(), out int modelresult))
                {
                    return;
                }

                // Each code from 1 to 6 and that code plus 10 map to the same type; for example, 3
                // and 13 both send UPDATE_PRINTER_STATE_ERROR. Codes 7 to 10 and any unlisted
                // value send nothing.
                switch (modelresult)
                {
                    case 1:
                    case 11:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_SUCCEED);
                            break;
                        }
                    case 2:
                    case 12:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_NO_NEED_UPDATE);
                            break;
                        }
                    case 3:
                    case 13:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_PRINTER_STATE_ERROR);
                            break;
                        }
                    case 4:
                    case 14:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_FAILED_GET_FILE);
                            break;
                        }
                    case 5:
                    case 15:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_UPDATE_TIMEOUT);
                            break;
                        }
                    case 6:
                    case 16:
                        {
                            await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_FAILED_UPDATE);
                            break;
                        }
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        break;
                    // 253 alone maps to UPDATE_NO_PRINTER, while 252, 254 and 255 share
                    // UPDATE_UNKNOWN.
                    case 253:
                        await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_NO_PRINTER);
                        break;
                    case 252:
                    case 254:
                    case 255:
                        await NotifyUpdateResultInfo(MachineID.Invoke(), NOTIFY_TYPE.UPDATE_UNKNOWN);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }
}

/*
 * Sends a warning notification for six BD warning parameters only when a value goes from false to
 * true, and passes every other key to the base Warning class. ExecuteNotifyInvoker keeps the last
 * value for each key in pastBDWarningState and takes the notification ID from BDWarningDict.
 * MatchNotificationKey accepts the BD warning, sensor and preset keys before it asks the base.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Notification;
using BrivaVo.Library.Notification.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaVo.BD.Notification
{
    public class BDWarning : Warning
    {
        private readonly Func<JObject, Task<bool>> _notify;
        /// <summary>
        /// Holds the last value seen for each warning key and is only written with true or false. A
        /// key that is absent means no event for that key has arrived yet.
        /// </summary>
        private Dictionary<string, bool?> pastBDWarningState = new Dictionary<string, bool?>();
        public BDWarning(Func<JObject, Task<bool>> notify) : base(notify) => _notify = notify;

        /// <summary>
        /// Maps each warning parameter name to its WarningArgument code, widened from byte to uint.
        /// </summary>
        private static readonly Dictionary<string, uint> BDWarningDict = new()
        {
            { ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_FELT.ToString(), BDUICommand.WarningArgument.TIME_FOR_REPLACE_FELT },
            { ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_CAPTOP.ToString(), BDUICommand.WarningArgument.TIME_FOR_REPLACE_CAPTOP },
            { ParameterBDEnum.B_WARNING_EXPIRED_INK.ToString(), BDUICommand.WarningArgument.EXPIRED_INK },
            { ParameterBDEnum.B_WARNING_INK_SHAKE.ToString(), BDUICommand.WarningArgument.INK_SHAKE },
            { ParameterBDEnum.B_WARNING_TIME_FOR_FORCE_MANUAL_CL.ToString(), BDUICommand.WarningArgument.TIME_FOR_FORCE_MANUAL_CL },
            { ParameterBDEnum.B_WARNING_TIME_FOR_UVLAMP_MANUAL_CL.ToString(), BDUICommand.WarningArgument.TIME_FOR_UVLAMP_MANUAL_CL },
        };


        public override void ExecuteNotifyInvoker(string machineid, string key, object value, DateTimeOffset dateTime)
        {
            if (BDWarningDict.ContainsKey(key))
            {
                // The cast throws if value is not a boxed bool, and throws NullReferenceException
                // for null. For the sequence true, true, false, true: the first true is only
                // stored, the second sends nothing, false is stored, and the last true sends a
                // notification.
                if ((bool)value)
                {
                    // 前回の値が存在する場合
                    if (this.pastBDWarningState.ContainsKey(key))
                    {
                        // falseからtrueに変わった場合
                        if (this.pastBDWarningState[key] == false)
                        {
                            // The Task from _notify is not awaited, so this method returns before
                            // sending finishes. If serializing the model yields null, an empty
                            // JObject is sent instead.
                            _notify.Invoke(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, (int)BDWarningDict[key], "warning")) ?? new JObject());
                        }
                    }
                    // ない場合は初回のイベントなので、valueを覚えるだけ
                    else
                    {
                        // 有効値を入れておく
                        this.pastBDWarningState.Add(key, (bool)value);
                        return;
                    }
                }
                // 前回値を上書き
                this.pastBDWarningState[key] = (bool)value;
            }
            else
            {
                // The base class handles the keys that are not in BDWarningDict, including the
                // sensor and preset keys that MatchNotificationKey accepts.
                base.ExecuteNotifyInvoker(machineid, key, value, dateTime);
            }
        }
        public override bool MatchNotificationKey(string key)
        {
            // The array holds ten names (six warning keys, three sensor keys and the preset
            // reflection key) and is rebuilt on every call.
            if (new string[] {
                ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_FELT.ToString(),
                ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_CAPTOP.ToString(),
                ParameterBDEnum.B_WARNING_EXPIRED_INK.ToString(),
                ParameterBDEnum.B_WARNING_INK_SHAKE.ToString(),
                ParameterBDEnum.B_WARNING_TIME_FOR_FORCE_MANUAL_CL.ToString(),
                ParameterBDEnum.B_WARNING_TIME_FOR_UVLAMP_MANUAL_CL.ToString(),
                ParameterBDEnum.B_SENSOR_OPEN_FRONT_COVER.ToString(),
                ParameterBDEnum.B_SENSOR_HEAD_REFRESHER_EXIST.ToString(),
                ParameterBDEnum.B_SENSOR_DRAIN_BOTTLE_EXIST.ToString(),
                ParameterBDEnum.PRESET_SETTING_REFLECTION_INTENSITY.ToString(),
            }.Contains(key))
                return true;

            if (base.MatchNotificationKey(key))
                return true;
            return false;
        }
    }
}

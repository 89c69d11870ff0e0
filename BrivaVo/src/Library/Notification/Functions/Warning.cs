/*
 * Sends a warning notice when one of four boolean warning parameters turns from false to true. The
 * last value seen for each key is kept in pastWarningState. The first value seen for a key is only
 * stored, so a warning that is already on when it is first seen is not reported.
 */
namespace BrivaVo.Library.Notification.Functions;

using Newtonsoft.Json.Linq;
using BrivaVo.Common.Utility;

public class Warning : INotificationFunctions
{
    private readonly Func<JObject, Task<bool>> _notify;
    private Dictionary<string, bool?> pastWarningState = new Dictionary<string, bool?>();

    public Warning(Func<JObject, Task<bool>> notify)
    {
        this._notify = notify;
    }

    public virtual void ExecuteNotifyInvoker(string machineid, string key, object value, DateTimeOffset dateTime)
    {
        if (!commonWarningDict.ContainsKey(key))
        {
            return;
        }

        // value must be a boxed bool, or the cast throws; for example, false then true sends a
        // notice, while true then true sends nothing.
        if ((bool)value)
        {
            if (pastWarningState.ContainsKey(key))
            {
                if (pastWarningState[key] == false)
                {
                    // The notify task is not awaited, so the state below is updated without
                    // waiting for delivery.
                    _notify(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, commonWarningDict[key], "warning")) ?? new JObject());
                }
            }
            else
            {
                pastWarningState.Add(key, (bool)value);
                return;
            }
        }
        pastWarningState[key] = (bool)value;
    }

    public virtual bool MatchNotificationKey(string key)
    {
        return new string[]
        {
            $"{ParameterCommonEnum.B_WARNING_DRAIN_BOTTLE}",
            $"{ParameterCommonEnum.B_WARNING_MANUAL_CLEANING}",
            $"{ParameterCommonEnum.B_WARNING_WIPER_CHANGE}",
            $"{ParameterCommonEnum.B_WARNING_HEAD_PROTECTION}",
        }.Contains(key);
    }

    /// <summary>
    /// Each key's byte is the notification ID passed to NotifyNotifyIDModel.
    /// </summary>
    private static readonly Dictionary<string, byte> commonWarningDict = new Dictionary<string, byte>
    {
        { $"{ParameterCommonEnum.B_WARNING_DRAIN_BOTTLE}",              0x00 },
        { $"{ParameterCommonEnum.B_WARNING_MANUAL_CLEANING}",           0x01 },
        { $"{ParameterCommonEnum.B_WARNING_WIPER_CHANGE}",              0x02 },
        { $"{ParameterCommonEnum.B_WARNING_HEAD_PROTECTION}",           0x03 },
    };
}

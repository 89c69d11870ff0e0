/*
 * Sends an estimated print-end time and then a print-finished notice for each job. Calls record
 * the job name, progress and UI state as they arrive, and progress is kept only while the UI state
 * is 0x0004. A fresh, non-empty job name starts a background task, with at most one task running
 * at a time. That task waits for progress to change, sends the end estimate, then polls until the
 * job name is cleared and sends the finished notice.
 */
namespace BrivaVo.Library.Notification.Functions;

using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;

public class Print : INotificationFunctions
{
    private string _jobName = string.Empty;
    private uint _progressMax = 0U;
    private uint _progressNow = 0U;
    private ushort _uistate = 0;

    private Task? _notifyPrintJob = null;

    private readonly PrinterParameter _parameters;
    private readonly Func<JObject, Task<bool>> _notify;

    public Print(Func<JObject, Task<bool>> notify, PrinterParameter parameters)
    {
        this._notify = notify;
        this._parameters = parameters;
    }

    public void ExecuteNotifyInvoker(string machineid, string key, object value, DateTimeOffset dateTime)
    {
        if (key.Equals($"{ParameterCommonEnum.JOB_NAME}"))
        {
            if (value is string jobName)
            {
                _jobName = jobName;
            }
        }
        if (key.Equals($"{ParameterCommonEnum.PROGRESS_MAX}"))
        {
            // Progress updates in other UI states are dropped, so the fields keep their last
            // values from the job state.
            if (_uistate == 0x0004)
            {
                _progressMax = Convert.ToUInt32(value);
            }
        }
        if (key.Equals($"{ParameterCommonEnum.PROGRESS_NOW}"))
        {
            if (_uistate == 0x0004)
            {
                _progressNow = Convert.ToUInt32(value);
            }
        }

        if (key.Equals($"{ParameterCommonEnum.UI_STATE}"))
        {
            _uistate = Convert.ToUInt16(value);
        }

        // 通信復帰時に通知しないようにする
        if (DateTimeOffset.Compare(dateTime, DateTimeOffset.Now.AddSeconds(-15)) <= 0)
        {
            return;
        }

        // Only a job name event can start notices; other keys only update the fields above.
        if (key.Equals($"{ParameterCommonEnum.JOB_NAME}"))
        {
            if (value is not string jobName || string.IsNullOrEmpty(jobName))
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Reread from the parameter store, replacing the value kept from events.
        this._uistate = Convert.ToUInt16(_parameters.GetParameter($"{ParameterCommonEnum.UI_STATE}"));
        var uidetail = Convert.ToUInt16(_parameters.GetParameter($"{ParameterCommonEnum.UI_DETAIL}"));
        var uisequence = Convert.ToUInt32(_parameters.GetParameter($"{ParameterCommonEnum.UI_SEQUENCE}"));
        if (_uistate == 0x0000)
        {
            return;
        }
        if (IsTestJobState(_uistate, uidetail, uisequence))
        {
            return;
        }
        // A new job name that arrives while a task is still running is ignored.
        if (_notifyPrintJob != null && !_notifyPrintJob.IsCompleted)
        {
            return;
        }

        this._notifyPrintJob = Task.Run(async () =>
        {
            var pastProgressMax = this._progressMax;
            var pastProgressNow = this._progressNow;
            // Polls every 100 ms until either progress value changes; if the job name is cleared
            // first, the task ends without sending anything.
            while (pastProgressMax == this._progressMax && pastProgressNow == this._progressNow)
            {
                await Task.Delay(100);
                if (string.IsNullOrEmpty(_jobName))
                {
                    return;
                }
            }
            await Task.Delay(1);

            // 通知
            var timeSpan = this._progressMax - this._progressNow;
            // Ticks % 10000000 is the sub-second part of the current clock, since one second is
            // ten million ticks; it is taken off the event time before the seconds are added, and
            // the result is sent as local HH:mm.
            var endPrintTime = dateTime.AddTicks(-(DateTimeOffset.Now.Ticks % 10000000));
            endPrintTime = endPrintTime.AddSeconds(timeSpan);
            await _notify(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, 0x00020000, "print", endPrintTime.ToLocalTime().ToString("HH:mm"))) ?? new JObject());

            // Completion is detected only by the job name becoming empty.
            while (!string.IsNullOrEmpty(_jobName))
            {
                await Task.Delay(100);
            }
            await _notify(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, 0x00020001, "print")) ?? new JObject());
        });
    }

    public virtual bool MatchNotificationKey(string key)
    {
        if (new string[]
        {
            $"{ParameterCommonEnum.PROGRESS_NOW}",
            $"{ParameterCommonEnum.PROGRESS_MAX}",
            $"{ParameterCommonEnum.JOB_NAME}",
        }.Contains(key))
        {
            return true;
        }
        return false;
    }

    protected virtual bool IsTestJobState(ushort state, ushort detail, uint sequence)
    {
        if (state == 0x04)
        {
            if (detail == 0x2)
            {
                // StateJobExecution::JOB_ACTIVE_QUALITY
                return true;
            }
            if (detail == 258) // 0x0102
            {
                // StateJobExecution::JOB_ACTIVE_AFTER_FILMING
                return true;
            }
        }
        return false;
    }
}

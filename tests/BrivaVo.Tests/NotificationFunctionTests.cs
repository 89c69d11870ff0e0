using BrivaVo.BD.Notification;
using BrivaVo.Common;
using BrivaVo.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class NotificationFunctionTests
{
    [Fact]
    public async Task Print_finish_time_counts_from_current_progress()
    {
        var p = new PrinterParameter();
        // UI_STATE 4 is in place before the diagnostician is built on these parameters.
        p.SetParameter(new JObject { ["key"] = $"{ParameterCommonEnum.UI_STATE}", ["value"] = 4 });
        var notified = new TaskCompletionSource<JObject>();
        var diag = new BDNotificationDiagnostician(n =>
        {
            // Only the notification with id 0x00020000 is taken, and every other one is accepted
            // and ignored.
            if ((int?)n["id"] == 0x00020000) notified.TrySetResult(n);
            return Task.FromResult(true);
        }, () => "M_1", p);
        // Both the change timestamps and the expected finish time count from at.
        var at = DateTimeOffset.Now;
        void Change(ParameterCommonEnum key, JToken value) =>
            diag.ParameterChange(new JObject { ["key"] = $"{key}", ["value"] = value, ["changeDatetime"] = at });
        Change(ParameterCommonEnum.JOB_NAME, "job");
        await Task.Delay(300); // the watcher takes its starting progress first
        Change(ParameterCommonEnum.PROGRESS_MAX, 600);
        Change(ParameterCommonEnum.PROGRESS_NOW, 500);
        // WhenAny with a 3 s delay bounds the wait without throwing, and Assert.Same then fails if
        // the delay won.
        Assert.Same(notified.Task, await Task.WhenAny(notified.Task, Task.Delay(3000)));
        Change(ParameterCommonEnum.JOB_NAME, "");
        // 100 seconds left; the sub-second trim may take off one more second.
        var expected = new[] { at.AddSeconds(99), at.AddSeconds(100) }.Select(t => t.ToLocalTime().ToString("HH:mm"));
        Assert.Contains((await notified.Task)["args"]![0]!.ToString(), expected);
    }
}

using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.Updater;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class UpdaterTests
{
    [Fact]
    public async Task Panel_transfer_refused_is_logged_with_the_panel_code()
    {
        var p = new PrinterParameter();
        p.SetParameter(new JObject { ["key"] = $"{ParameterDeviceIDEnum.PANEL}", ["value"] = "1" });
        p.SetParameter(new JObject { ["key"] = $"{ParameterDeviceIDEnum.MODE}", ["value"] = "UPDATE" });
        var logged = new List<int>();
        // The printer answers the device ID at once and refuses the panel transfer with reason -1.
        Func<JObject, Action<bool, JObject>, bool> model = (req, cb) =>
        {
            if (req["value"]!["type"]!.ToString() == "OUTPUT_DATA") cb?.Invoke(false, new JObject { ["reason"] = -1 });
            else cb?.Invoke(true, new JObject());
            return true;
        };
        Func<JObject, Task<JObject>> cloud = req =>
        {
            var value = req["value"]!;
            switch (value["key"]!.ToString())
            {
                case "READ_PANEL_METADATA": return Task.FromResult(new JObject { ["result"] = true, ["content"] = "{\"version\":\"2\"}" });
                case "READ_PANEL": return Task.FromResult(new JObject { ["result"] = true, ["content"] = Convert.ToBase64String(new byte[16]) });
                case "CREATE_UPDATELOG": logged.Add((int)value["value"]!["resultid"]!); break;
            }
            return Task.FromResult(new JObject { ["result"] = true });
        };
        var manager = new ZPanelUpdateManager("M_1", _ => true, model, cloud, _ => Task.FromResult(true), p);
        var result = await manager.UpdateAsync(new JObject { ["filename"] = "*.apk", ["signature"] = "s" });
        Assert.Equal(CommonUpdateManager.TASK_RESULT.PANEL_FAILED_UPDATE, result);
        Assert.Equal((int)D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_FAILED_GET, logged.Last());
    }
}

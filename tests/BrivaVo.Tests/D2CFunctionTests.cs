using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Library;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class D2CFunctionTests
{
    // Local tables in memory: Initialize succeeds, reads find nothing, writes are recorded.
    internal class Tables : ILocalResourceAccessor
    {
        public readonly List<(string Title, ResourceList Row)> Created = new();
        public Func<string, ResourceList, List<ResourceList>> Read = (_, _) => new();
        public Task<bool> Initialize(string title, ResourceList p, ResourceList r) => Task.FromResult(true);
        public Task<bool> CreateData(string title, ResourceList r) { lock (Created) Created.Add((title, r)); return Task.FromResult(true); }
        public Task<List<ResourceList>> ReadData(string title, ResourceList p) => Task.FromResult(Read(title, p));
        public Task<bool> UpdateData(string title, ResourceList p, ResourceList r) => Task.FromResult(true);
        public Task<bool> UpdateData(string title, ResourceList p, JsonResourceList r) => Task.FromResult(true);
        public Task<bool> DeleteData(string title, ResourceList p) => Task.FromResult(true);
        public Task<ResourceList> GetResourceTitle(string title) => Task.FromResult(new ResourceList());
        public Task<bool> UpdateResource(string title, ResourceList d, ResourceList p, ResourceList r) => Task.FromResult(true);
        public Task<bool> Finalize(string title) => Task.FromResult(true);
    }

    static void Set(PrinterParameter p, string key, JToken value) => p.SetParameter(new JObject { ["key"] = key, ["value"] = value });

    [Fact]
    public async Task Request_with_an_unknown_key_answers_result_false()
    {
        var d2c = new D2CDiagnostician(_ => Task.FromResult(new JObject { ["result"] = true }), new Tables(), (_, _) => true);
        var answer = d2c.Request(new JObject { ["key"] = "CHANGE_SETTINGS", ["value"] = new JObject() });
        Assert.Same(answer, await Task.WhenAny(answer, Task.Delay(3000)));
        Assert.False((bool)(await answer)["result"]!);
    }

    [Fact]
    public async Task UIInkConsumption_start_reading_is_print_plus_maintenance()
    {
        var p = new PrinterParameter();
        Set(p, $"{ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM}", 1);
        // The printer stand-in stores each reading under its slot, then answers the command.
        Func<JObject, Action<bool, JObject>, bool> printer = (req, cb) =>
        {
            var key = req["value"]!["argument"]!["key"]!.ToString();
            bool print = key.StartsWith("GET_CONSUMPTION_BY_PRINT_");
            Set(p, print ? $"{ParameterCommonEnum.CONSUMPTION_BY_PRINT}" : $"{ParameterCommonEnum.CONSUMPTION_BY_MAINTENANCE}", new JObject { ["0"] = print ? 100 : 20 });
            cb(true, new JObject());
            return true;
        };
        var tables = new Tables();
        var ink = new UIInkConsumption(() => "M_1", _ => Task.FromResult(new JObject { ["result"] = true }), p, printer, () => PrinterDisplayStatusEnum.Standby, new Log());
        await ink.Initialize(tables, PrinterConnectSettingsEnum.Enabled);
        object? start = null;
        for (int i = 0; i < 100 && start == null; i++)
        {
            await Task.Delay(100);
            lock (tables.Created)
                start = tables.Created.Where(c => c.Title == "UIInkConsumption").SelectMany(c => c.Row.Data).FirstOrDefault(d => d.Title == "StartConsumption")?.Data;
        }
        Assert.Equal(120u, Convert.ToUInt32(start));
    }

    [Fact]
    public async Task MediaInfo_reconnect_sends_the_preset_names_once()
    {
        var p = new PrinterParameter();
        Set(p, $"{ParameterCommonEnum.PRESET_SETTING_NAME}", new JObject { ["0"] = "A", ["1"] = "B" });
        var sent = new List<string[]>();
        var media = new MediaInfo(() => "M_1", req =>
        {
            sent.Add(req["value"]!["value"]!["medianame"]!.ToObject<string[]>()!);
            return Task.FromResult(new JObject { ["result"] = true });
        }, p, true, new Log());
        for (int i = 0; i < 2; i++)
        {
            await media.Initialize(new Tables(), PrinterConnectSettingsEnum.Disabled);
            await media.ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum.Enabled);
        }
        Assert.Equal(2, sent.Count);
        Assert.Equal(new[] { "A", "B" }, sent[1]);
    }

    [Fact]
    public async Task ParamChangeLog_upload_that_throws_does_not_stop_later_uploads()
    {
        int uploads = 0;
        var log = new ParamChangeLog(() => "M_1", _ => ++uploads == 1 ? throw new HttpRequestException() : Task.FromResult(new JObject { ["result"] = true }), new PrinterParameter(), new Log());
        await log.Initialize(new Tables(), PrinterConnectSettingsEnum.IOT_USAGE_PERMITTED);
        foreach (var name in new[] { "A", "B" })
        {
            await log.ExexuteParameterChangeProcess($"{ParameterCommonEnum.PRODUCT_NAME}", name, DateTimeOffset.Now);
            // Periodic passes upload at most every 5 seconds.
            await Task.Delay(5100);
            await Record.ExceptionAsync(log.ExecutePeriodicProcess);
        }
        Assert.Equal(2, uploads);
    }

    [Fact]
    public async Task NotificationParamChangeLog_second_Initialize_uploads_stored_changes()
    {
        var tables = new Tables();
        tables.Read = (_, q) => q.Data.Any(d => d.Title == "UploadState" && Convert.ToInt32(d.Data) == 0)
            ? new List<ResourceList> { new() { Data = { new() { Title = "Type", Data = "WORK_AREA_LENGTH" }, new() { Title = "UploadState", Data = 0 } } } }
            : new List<ResourceList>();
        int uploads = 0;
        var log = new NotificationParamChangeLog(() => "M_1", _ => { uploads++; return Task.FromResult(new JObject { ["result"] = true }); }, new PrinterParameter(), new Log());
        await log.Initialize(tables, PrinterConnectSettingsEnum.Enabled);
        await log.Initialize(tables, PrinterConnectSettingsEnum.Enabled);
        Assert.Equal(2, uploads);
    }
}

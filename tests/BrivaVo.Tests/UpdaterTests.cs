/*
 * Runs the firmware and panel update managers against fake hosts and checks both the returned
 * result and the exact sequence of host calls. The first test wires plain lambdas whose panel
 * transfer is refused. The Host class plays a BN2 printer behind a real BN2Model: it answers
 * device-ID queries with a changeable mode, flips that mode on remote commands, and reports every
 * transfer done. It also logs D2C and notify calls into the same queue, so one ordered list covers
 * printer traffic, cloud calls and notifications.
 */
using System.Collections.Concurrent;
using BrivaVo.BN2;
using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.Notification;
using BrivaVo.Library.Updater;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class UpdaterTests
{
    [Fact]
    public async Task Panel_transfer_refused_is_logged_with_the_panel_code()
    {
        // The parameter is preset with PANEL "1" and MODE "UPDATE" before the manager sees it.
        var p = new PrinterParameter();
        p.SetParameter(new JObject { ["key"] = $"{ParameterDeviceIDEnum.PANEL}", ["value"] = "1" });
        p.SetParameter(new JObject { ["key"] = $"{ParameterDeviceIDEnum.MODE}", ["value"] = "UPDATE" });
        var logged = new List<int>();
        // The printer answers the device ID at once and refuses the panel transfer with reason -1.
        Func<JObject, Action<bool, JObject>, bool> model = (req, cb) =>
        {
            // Only OUTPUT_DATA requests are refused, with reason -1; every other request succeeds
            // at once. The ?. skips a null callback.
            if (req["value"]!["type"]!.ToString() == "OUTPUT_DATA") cb?.Invoke(false, new JObject { ["reason"] = -1 });
            else cb?.Invoke(true, new JObject());
            return true;
        };
        Func<JObject, Task<JObject>> cloud = req =>
        {
            var value = req["value"]!;
            switch (value["key"]!.ToString())
            {
                // Metadata reports version "2", and the panel image is 16 zero bytes in base64.
                case "READ_PANEL_METADATA": return Task.FromResult(new JObject { ["result"] = true, ["content"] = "{\"version\":\"2\"}" });
                case "READ_PANEL": return Task.FromResult(new JObject { ["result"] = true, ["content"] = Convert.ToBase64String(new byte[16]) });
                // The log's resultid is recorded, then break falls through to the generic
                // {result:true} answer.
                case "CREATE_UPDATELOG": logged.Add((int)value["value"]!["resultid"]!); break;
            }
            return Task.FromResult(new JObject { ["result"] = true });
        };
        var manager = new ZPanelUpdateManager("M_1", _ => true, model, cloud, _ => Task.FromResult(true), p);
        var result = await manager.UpdateAsync(new JObject { ["filename"] = "*.apk", ["signature"] = "s" });
        Assert.Equal(CommonUpdateManager.TASK_RESULT.PANEL_FAILED_UPDATE, result);
        // Only the last logged result is checked, so earlier log entries do not affect this
        // assertion.
        Assert.Equal((int)D2CDiagnostician.PRINTER_UPDATE_RESULT.ZPANEL_FAILED_GET, logged.Last());
    }

    /// <summary>
    /// A BN2 model as the model request, its printer played on the enqueue function: the device ID
    /// carries the current mode, the update-mode and reboot commands switch it, every output is
    /// reported done. The host's D2C and notify functions log their calls in the same sequence.
    /// </summary>
    private sealed class Host
    {
        /// <summary>
        /// A ConcurrentQueue is used because replies are processed on thread-pool tasks, so steps
        /// can be added from several threads.
        /// </summary>
        public readonly ConcurrentQueue<string> Steps = new();
        public readonly BN2Model Model;
        /// <summary>
        /// Sent as STATUS in every device-ID reply; the not-ready test replaces it before any
        /// request.
        /// </summary>
        public string Status = "010880000001";
        /// <summary>
        /// Starts as APPLICATION; remote cmd 631 sets UPDATE and any other remote cmd sets it back,
        /// e.g. 633 gives APPLICATION.
        /// </summary>
        private string mode = "APPLICATION";

        /// <summary>
        /// Enqueue is passed as the model's send function, so every command the model emits lands
        /// in this simulation.
        /// </summary>
        public Host() => Model = new BN2Model("BN2-20_1", Enqueue, new ClosedAccessor(), _ => Task.FromResult(true), _ => Task.FromResult(new JObject()));

        private bool Enqueue(SocketCommand command)
        {
            var data = command.data as JObject;
            var reply = new SocketCommand { protcol = command.protcol, arrivalTime = DateTimeOffset.Now };
            if (command.protcol == "snmp")
            {
                Steps.Enqueue("device id");
                reply.data = $"MDL:BN2-20;SN:1;VER:1.0;PANEL:1;MODE:{mode};STATUS:{Status};";
            }
            else if (command.protcol == "remote")
            {
                Steps.Enqueue($"remote {data!["cmd"]}");
                mode = (int)data["cmd"]! == 631 ? "UPDATE" : "APPLICATION";
                return true;
            }
            else
            {
                // Other protocols are logged with their apk_filename. Trim drops the trailing
                // space when there is no filename, so a firmware transfer logs as "bulk".
                Steps.Enqueue($"{command.protcol} {data!["apk_filename"]}".Trim());
                reply.data = new JObject { ["type"] = "result", ["processid"] = data["id"], ["parameter"] = true };
            }
            // The reply is delivered after 20 ms on a thread-pool task, so ProcessSocketCommand
            // runs only after Enqueue has returned true.
            Task.Run(async () => { await Task.Delay(20); Model.ProcessSocketCommand(reply); });
            return true;
        }

        public Task<JObject> D2C(JObject request)
        {
            var value = request["value"]!;
            var key = $"{value["key"]}";
            // Update logs appear as the PRINTER_UPDATE_RESULT name, e.g. "log
            // FIRM_UPDATE_SUCCEED". Other calls appear as key plus filename, e.g. "READ_FIRMWARE
            // mainboard.bin".
            Steps.Enqueue(key == "CREATE_UPDATELOG" ? $"log {(D2CDiagnostician.PRINTER_UPDATE_RESULT)(int)value["value"]!["resultid"]!}" : $"{key} {value["value"]!["filename"]}");
            return Task.FromResult(key switch
            {
                "READ_PANEL_METADATA" => new JObject { ["result"] = true, ["content"] = "{\"version\":\"2\"}" },
                "READ_FIRMWARE" or "READ_PANEL" => new JObject { ["result"] = true, ["content"] = Convert.ToBase64String(new byte[64]) },
                _ => new JObject { ["result"] = true },
            });
        }

        public Task<bool> Notify(JObject json)
        {
            Steps.Enqueue($"notify {(NOTIFY_TYPE)(int)json["id"]!}");
            return Task.FromResult(true);
        }

        /// <summary>
        /// Both managers share the model's Request, this host's D2C and Notify, and the model's
        /// Parameter; panel selects the ZPanel variant.
        /// </summary>
        public CommonUpdateManager Manager(bool panel) => panel
            ? new ZPanelUpdateManager("BN2-20_1", _ => true, Model.Request, D2C, Notify, Model.Parameter)
            : new CommonUpdateManager("BN2-20_1", _ => true, Model.Request, D2C, Notify, Model.Parameter);
    }

    [Fact]
    public async Task Newer_firmware_is_downloaded_sent_in_update_mode_and_the_printer_rebooted()
    {
        var host = new Host();
        var result = await host.Manager(false).UpdateAsync(new JObject { ["version"] = "2.0", ["filename"] = "*.bin", ["signature"] = "s" });
        Assert.Equal(CommonUpdateManager.TASK_RESULT.FIRM_SUCCEED, result);
        // Assert.Equal compares the sequences in order, so an extra, missing or reordered call
        // fails the test.
        Assert.Equal(new[] { "device id", "device id", "READ_FIRMWARE mainboard.bin", "remote 631", "device id", "bulk",
            "log FIRM_UPDATE_SUCCEED", "remote 633", "device id", "notify UPDATE_SUCCEED" }, host.Steps);
    }

    [Fact]
    public async Task Newer_panel_is_downloaded_sent_in_update_mode_and_the_printer_rebooted()
    {
        var host = new Host();
        var result = await host.Manager(true).UpdateAsync(new JObject { ["filename"] = "*.apk", ["signature"] = "s" });
        Assert.Equal(CommonUpdateManager.TASK_RESULT.FIRM_SUCCEED, result);
        // The panel run logs FIRM_NO_NEED_UPDATE after downloading the panel, then queries the
        // device ID three times before switching mode with 631.
        Assert.Equal(new[] { "device id", "READ_PANEL_METADATA zpanel.apk", "READ_PANEL zpanel.apk", "log FIRM_NO_NEED_UPDATE",
            "device id", "device id", "device id", "remote 631", "device id", "panel zpanel.apk",
            "log ZPANEL_UPDATE_SUCCEED", "remote 633", "device id", "notify UPDATE_SUCCEED" }, host.Steps);
    }

    [Fact]
    public async Task Printer_not_ready_stops_before_the_download()
    {
        // Only Status differs from the default. The run must stop after two device-ID queries,
        // logging and notifying the state error without any READ_FIRMWARE call.
        var host = new Host { Status = "010800000001" };
        var result = await host.Manager(false).UpdateAsync(new JObject { ["version"] = "2.0", ["filename"] = "*.bin", ["signature"] = "s" });
        Assert.Equal(CommonUpdateManager.TASK_RESULT.FIRM_PRINTER_STATE_ERROR, result);
        Assert.Equal(new[] { "device id", "device id", "log FIRM_PRINTER_STATUS_ERROR", "notify UPDATE_PRINTER_STATE_ERROR" }, host.Steps);
    }
}

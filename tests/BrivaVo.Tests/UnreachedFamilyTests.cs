/*
 * Drives library classes directly through their host functions. The CutOnly and Resin UI command
 * generators and interpreters round-trip a GET, checking both the request bytes and how the
 * printer's ack is read. Machine IDs are split into model and serial. A USB model's command is
 * captured and then answered by a played reply. Each test builds its own objects, so no state is
 * shared between them.
 */
using System.Text;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Library;
using BrivaVo.Library.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

/// <summary>
/// The library parts no program start reaches, each driven through its own host functions.
/// </summary>
public class UnreachedFamilyTests
{
    /// <summary>The only member a USB printer adds to USBModel is its constructor.</summary>
    private sealed class USBPrinter(Func<SocketCommand, bool> enqueue)
        : USBModel("X-1_ABC1234", enqueue, new ClosedAccessor(), _ => Task.FromResult(true), _ => Task.FromResult(new JObject()));

    /// <summary>
    /// As FamilyCommandTests: the request UICommandModel would send, then the printer's ack with
    /// bit 0x40 added to the type and the value after the request's own arguments.
    /// </summary>
    [Theory]
    [InlineData("CutOnly", "GET_CUT_FEED_CALIBRATION_COMMAND", "10-02-04-03", new byte[] { 0x1A, 0x27, 0, 0, 0x10, 0x27, 0, 0 }, "CUT_FEED_CALIBRATION", "10.0")]
    [InlineData("Resin", "GET_HEATER_SETTING_COMMAND_0012", "10-04-04-01-12-00", new byte[] { 0xC8, 0x00 }, "HEATER_SETTING", "{\"18\":200}")]
    public void FamilyAckOfAGetGivesOperationAndValue(string family, string operation, string request, byte[] value, string key, string expected)
    {
        // The first branch casts to the base types so the conditional's tuple type is
        // (UICommandGenerator, UICommandInterpreter), and the Resin pair converts to it.
        var (generator, interpreter) = family == "CutOnly"
            ? ((UICommandGenerator)new CutOnlyUICommandGenerator(), (UICommandInterpreter)new CutOnlyUICommandInterpreter())
            : (new ResinUICommandGenerator(), new ResinUICommandInterpreter());
        var command = generator.GenerateCommand(JsonParser.FromObject<JObject>(new CommandObjectModel
        {
            Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
            Value = new JObject { ["key"] = operation },
        })!)!;
        // BitConverter.ToString renders the packet as hyphen-separated hex, the form the
        // InlineData request strings use.
        var packet = (byte[])command.data;
        Assert.Equal(request, BitConverter.ToString(packet));

        // The ack is the request with 0x40 set in its first byte, then the value bytes. For the
        // CutOnly case 10-02-04-03 becomes 50-02-04-03, followed by the eight value bytes.
        var ack = interpreter.InterpreterCommand(new SocketCommand { protcol = "uicommand", data = new[] { (byte)(packet[0] | 0x40) }.Concat(packet.Skip(1)).Concat(value).ToArray() })!;
        Assert.Equal(operation, $"{ack["operation"]}");
        // Single throws unless exactly one params entry has the key. Formatting.None yields
        // compact JSON, so the Resin object must match "{\"18\":200}" character for character.
        Assert.Equal(expected, ((JArray)ack["params"]!).Single(p => $"{p["key"]}" == key)["value"]!.ToString(Formatting.None));
    }

    [Fact]
    public void MachineIDSplitsIntoModelAndSerial()
    {
        // "BN2-20_ABC1234" splits at the underscore into model "BN2-20" and serial "ABC1234".
        Assert.True(TextConversion.ConvertMachineID2ModelSerial("BN2-20_ABC1234", out var model, out var serial));
        Assert.Equal(("BN2-20", "ABC1234"), (model, serial));
        // The same model with serial "123" returns false; the out variables are reused for this
        // call.
        Assert.False(TextConversion.ConvertMachineID2ModelSerial("BN2-20_123", out model, out serial));
    }

    [Fact]
    public async Task USBCommandIsSentAndItsReplyAnswersTheRequest()
    {
        var sent = new List<SocketCommand>();
        // The enqueue function only records each command and reports success, so nothing leaves
        // the process and the test must supply the reply itself.
        var model = new USBPrinter(command => { sent.Add(command); return true; });
        var answered = new TaskCompletionSource<JObject>();
        var request = JsonParser.FromObject<JObject>(new RequestJsonModel
        {
            Key = RequestJsonModel.REQUEST_KEYS.COMMAND_PARAMETER,
            Value = new JObject { ["type"] = "USB_COMMAND", ["argument"] = new JObject { ["key"] = "GET_FIRMWARE_VERSION", ["value"] = new JObject() } },
        })!;
        // Request returns true once the command is queued; the callback fires only after the reply
        // below is processed.
        Assert.True(model.Request(request, (ok, detail) => answered.TrySetResult(detail)));
        // Assert.Single fails if the request queued zero or several commands. The queued data is a
        // JObject carrying type GET and cmd 0x101.
        var data = (JObject)Assert.Single(sent).data;
        Assert.Equal(("GET", 0x101), ($"{data["type"]}", (int)data["cmd"]!));

        // The reply repeats type GET and cmd 0x101 with result true, and carries the UTF-8 bytes
        // of "1.20" as its argument.
        model.ProcessSocketCommand(new SocketCommand
        {
            protcol = "usb",
            data = new JObject { ["type"] = "GET", ["result"] = true, ["cmd"] = 0x101, ["argument"] = Encoding.UTF8.GetBytes("1.20") },
            arrivalTime = DateTimeOffset.Now,
        });
        // WaitAsync throws a TimeoutException after 5 seconds if the callback never completes the
        // source.
        Assert.Equal("1.20", $"{(await answered.Task.WaitAsync(TimeSpan.FromSeconds(5)))["value"]!["version"]}");
    }
}

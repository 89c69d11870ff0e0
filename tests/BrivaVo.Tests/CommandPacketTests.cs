using BrivaVo.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class CommandPacketTests
{
    static byte[] Packet(CommandGenerator gen, JObject value) =>
        (byte[])gen.GenerateCommand(new JObject { ["key"] = "UI_COMMAND", ["value"] = value }).data;

    [Fact]
    public void Resin_set_is_framed_as_a_set()
    {
        var packet = Packet(new ResinUICommandGenerator(), new JObject { ["key"] = "SET_HEATER_POWER_COMMAND", ["value"] = true });
        Assert.Equal(new byte[] { 0x08, 0x04, 0x04, 0x02, 0x01 }, packet);
    }

    [Fact]
    public void PrintCut_edge_detection_preset_read_is_a_get()
    {
        var packet = Packet(new PrintCutUICommandGenerator(), new JObject { ["key"] = "GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_0003" });
        Assert.Equal(new byte[] { 0x10, 0x01, 0x04, 0x09, 0x03, 0x00, 0x00, 0x02 }, packet);
    }
}

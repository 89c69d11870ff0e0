using BrivaVo.BD;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests
{
    public class FamilyCommandTests
    {
        private static (UICommandGenerator, UICommandInterpreter) Family(string name) => name switch
        {
            "PrintCut" => (new PrintCutUICommandGenerator(), new PrintCutUICommandInterpreter()),
            "Solvent" => (new SolventUICommandGenerator(), new SolventUICommandInterpreter()),
            "Roll" => (new RollUICommandGenerator(), new RollUICommandInterpreter()),
            "PrintOnly" => (new PrintOnlyUICommandGenerator(), new PrintOnlyUICommandInterpreter()),
            "FlatTable" => (new FlatTableUICommandGenerator(), new FlatTableUICommandInterpreter()),
            "UV" => (new UVUICommandGenerator(), new UVUICommandInterpreter()),
            _ => throw new ArgumentException(name),
        };

        /// <summary>The request as UICommandModel sends it.</summary>
        private static SocketCommand? Generate(CommandGenerator generator, string operation) =>
            generator.GenerateCommand(JsonParser.FromObject<JObject>(new CommandObjectModel
            {
                Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                Value = new JObject { ["key"] = operation },
            })!);

        private static JObject? Receive(CommandInterpreter interpreter, byte[] packet) =>
            interpreter.InterpreterCommand(new SocketCommand { protcol = "uicommand", data = packet, arrivalTime = DateTimeOffset.Now });

        private static string? Param(JObject result, string key) =>
            ((JArray)result["params"]!).FirstOrDefault(p => $"{p["key"]}" == key)?["value"]?.ToString(Formatting.None);

        /// <summary>
        /// The printer acks a GET with bit 0x40 added to the type and the value after the request's
        /// own arguments; the interpreter names the operation and reads the value.
        /// </summary>
        [Theory]
        [InlineData("PrintCut", "GET_CUT_FORCE_COMMAND", "10-02-04-08", new byte[] { 0x2C, 0x01 }, "CUT_FORCE", "300")]
        [InlineData("Solvent", "GET_HEATER_SET_COMMAND", "10-04-02-00", new byte[] { 0x02, 0x00 }, "HEATER_TYPE", "2")]
        [InlineData("Roll", "GET_SHEET_LENGTH_COMMAND", "10-08-04-01", new byte[] { 0xE8, 0x03, 0x00, 0x00 }, "SHEET_LENGTH", "1000")]
        [InlineData("PrintOnly", "GET_SHEET_WIDTH_COMMAND", "10-02-04-02", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, "SHEET_WIDTH", "-1")]
        [InlineData("FlatTable", "GET_WORK_HEIGHT_COMMAND", "10-08-04-00", new byte[] { 0x10, 0x27, 0x00, 0x00 }, "WORK_HEIGHT", "10000")]
        [InlineData("UV", "GET_UVLAMP_LIGHTINGTIME_COMMAND_000A_0003", "10-04-05-00-0A-00-03-00", new byte[] { 0xD2, 0x04, 0x00, 0x00 }, "UVLAMP_LIGHTINGTIME", "{\"10\":{\"3\":1234}}")]
        public void FamilyAckOfAGetGivesOperationAndValue(string family, string operation, string request, byte[] value, string key, string expected)
        {
            var (generator, interpreter) = Family(family);
            var command = Generate(generator, operation)!;
            var packet = (byte[])command.data;
            Assert.Equal("uicommand", command.protcol);
            Assert.Equal(request, BitConverter.ToString(packet));

            var ack = Receive(interpreter, new[] { (byte)(packet[0] | 0x40) }.Concat(packet.Skip(1)).Concat(value).ToArray())!;
            Assert.Equal("ack", $"{ack["type"]}");
            Assert.Equal(operation, $"{ack["operation"]}");
            Assert.Equal(expected, Param(ack, key));
        }

        [Fact]
        public void BDAckOfAPresetReflectionIntensityGivesOperationAndValue()
        {
            // GET ack, function 0x01, role 0x0409: preset 0x0012, marker 0x8000, intensity 5.
            var ack = Receive(new BDUICommandInterpreter(), new byte[] { 0x50, 0x01, 0x04, 0x09, 0x12, 0x00, 0x00, 0x80, 0x05 })!;
            Assert.Equal("GET_PRESET_SETTING_REFLECTION_INTENSITY_0012", $"{ack["operation"]}");
            Assert.Equal("{\"18\":5}", Param(ack, "PRESET_SETTING_REFLECTION_INTENSITY"));
        }

        [Theory]
        [InlineData("PrintCut")]
        [InlineData("Solvent")]
        [InlineData("Roll")]
        [InlineData("PrintOnly")]
        [InlineData("FlatTable")]
        [InlineData("UV")]
        public void UnknownOperationAndTooShortPacketGiveNull(string family)
        {
            var (generator, interpreter) = Family(family);
            Assert.Null(Generate(generator, "GET_NO_SUCH_COMMAND"));
            Assert.Null(Receive(interpreter, new byte[] { 0x50, 0x01, 0x04 }));
        }
    }
}

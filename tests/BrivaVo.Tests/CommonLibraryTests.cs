using BrivaVo.BN2.D2C;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library;
using BrivaVo.Library.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests
{
    /// <summary>An accessor whose tables never open, as the program's own DummyResource.</summary>
    internal class ClosedAccessor : ILocalResourceAccessor
    {
        public Task<bool> Initialize(string title, ResourceList primaryResourceLists, ResourceList resourceLists) => Task.FromResult(false);
        public Task<bool> CreateData(string title, ResourceList resourceLists) => Task.FromResult(false);
        public Task<List<ResourceList>> ReadData(string title, ResourceList particular) => Task.FromResult(new List<ResourceList>());
        public Task<bool> UpdateData(string title, ResourceList particular, ResourceList resourceLists) => Task.FromResult(false);
        public Task<bool> UpdateData(string title, ResourceList particular, JsonResourceList resourceLists) => Task.FromResult(false);
        public Task<bool> DeleteData(string title, ResourceList particular) => Task.FromResult(false);
        public Task<ResourceList> GetResourceTitle(string title) => Task.FromResult(new ResourceList());
        public Task<bool> UpdateResource(string title, ResourceList DropResouceLists, ResourceList AddResourceListsPrimary, ResourceList AddResourceListData) => Task.FromResult(false);
        public Task<bool> Finalize(string title) => Task.FromResult(false);
    }

    public class CommonLibraryTests
    {
        [Fact]
        public void JsonParserGivesNullForInputThatDoesNotFit()
        {
            Assert.Null(JsonParser.ToObject<RequestJsonModel>(new JObject { ["foo"] = 1 }));
            Assert.Null(JsonParser.ToObject<byte?>(new JValue(300)));
            Assert.Null(JsonParser.ToObject<string>(null));
            Assert.Null(JsonParser.FromObject<JObject>("not json"));
            Assert.Equal(1, JsonParser.FromObject<JObject>("{\"a\":1}")!["a"]!.Value<int>());
            Assert.Null(JsonParser.DeserializeObject<JObject>("{", true));
        }

        [Fact]
        public void RequestKeyAliasesReachTheHandledKeys()
        {
            var sent = JsonParser.FromObject<JObject>(new RequestJsonModel { Key = RequestJsonModel.REQUEST_KEYS.OPERATION, Value = new JObject() });
            Assert.Equal(RequestJsonModel.REQUEST_KEYS.SYSTEM, JsonParser.ToObject<RequestJsonModel>(sent)!.Key);
            Assert.Equal(RequestJsonModel.REQUEST_KEYS.COMMAND, RequestJsonModel.REQUEST_KEYS.UI_SERVICE);
        }

        [Fact]
        public void ParameterMergesObjectPiecesAndNoticesOnlyChanges()
        {
            var parameter = new PrinterParameter();
            var notices = new List<JObject>();
            parameter.ParameterChanged += notices.Add;

            parameter.SetParameter(new JObject { ["key"] = "PRESET", ["value"] = new JObject { ["0"] = "A" } });
            parameter.SetParameter(JsonParser.FromObject<JObject>(new ChangedParameterModel { Key = "PRESET", Value = new JObject { ["1"] = "B" } })!);
            parameter.SetParameter(new JObject { ["key"] = "PRESET", ["value"] = new JObject { ["1"] = "B" } });
            parameter.SetParameter(new JObject { ["value"] = 1 });

            var preset = JsonParser.FromObject<JObject>(parameter.GetParameter("PRESET"))!;
            Assert.Equal("A", preset["0"]!.ToString());
            Assert.Equal("B", preset["1"]!.ToString());
            Assert.Equal(2, notices.Count);
            Assert.Null(parameter.GetParameter("UNKNOWN"));
            parameter.Initialize();
            Assert.Null(parameter.GetParameter("PRESET"));
        }

        [Fact]
        public void RemoteCommandIsGeneratedAndItsReplyInterpreted()
        {
            var request = new JObject
            {
                ["key"] = (int)CommandObjectModel.COMMAND_OPERATION_KEYS.REMOTE_COMMAND,
                ["value"] = new JObject { ["key"] = "SET_CERTIFY_SERVICEMODE", ["value"] = new JObject { ["enable"] = true }, ["isLittle"] = true },
            };
            var command = new RemoteCommandGenerator().GenerateCommand(request);
            var data = (JObject)command.data;
            Assert.Equal("remote", command.protcol);
            Assert.Equal(("SET", 0x66B5), (data["type"]!.ToString(), data["cmd"]!.Value<int>()));
            Assert.Equal(new byte[] { 1 }, data["argument"]!.ToObject<byte[]>());

            var reply = new SocketCommand { protcol = "remote", arrivalTime = DateTimeOffset.Now, data = new JObject { ["cmd"] = 0x66B4, ["result"] = true, ["type"] = "GET", ["argument"] = new byte[] { 1 } } };
            var result = new RemoteCommandInterpreter().InterpreterCommand(reply)!;
            Assert.Equal("GET_CERTIFY_SERVICEMODE", result["operation"]!.ToString());
            Assert.True(result["param"]!["enable"]!.Value<bool>());

            Assert.Null(new RemoteCommandGenerator().GenerateCommand(new JObject { ["key"] = 3, ["value"] = new JObject { ["key"] = "NO_SUCH", ["value"] = new JObject(), ["isLittle"] = true } }));
        }

        [Fact]
        public async Task ParameterChangeReachesD2CFunctionThatInvokesD2C()
        {
            var parameter = new PrinterParameter();
            var invoked = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            var d2c = new BN2D2CDiagnostician(json => { if ($"{json["endpoint"]}".StartsWith("printers/jobs/")) invoked.TrySetResult(json); return Task.FromResult(new JObject { ["result"] = true }); },
                new ClosedAccessor(), (json, callback) => false, () => "BN2-20_1", parameter,
                () => PrinterDisplayStatusEnum.Standby, () => PrinterConnectStatusEnum.Connected, new Log());
            parameter.ParameterChanged += d2c.ParameterChange;
            d2c.InitializeD2CClass(PrinterConnectSettingsEnum.Enabled);
            try
            {
                parameter.SetParameter(new JObject { ["key"] = $"{ParameterCommonEnum.JOB_NAME}", ["value"] = "", ["changeDatetime"] = DateTimeOffset.Now });
                var sent = await invoked.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(("printers/jobs/BN2-20_1", ""), (sent["endpoint"]!.ToString(), sent["param"]!["jobname"]!.ToString()));
            }
            finally
            {
                d2c.FinalizeD2CClass();
            }
        }
    }
}

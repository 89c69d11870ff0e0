/*
 * Checks that an Ethernet model with every command generator removed refuses a DEVICE_ID command
 * request. Request must return false and the callback must report reason 2, on both of two tries.
 */
using BrivaVo.Common;
using BrivaVo.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests;

public class SlipModelTests
{
    // A model whose generators build no device-ID command.
    class NoGeneratorModel : EthernetModel
    {
        public NoGeneratorModel() : base("T_1", _ => true, null, _ => Task.FromResult(true), _ => Task.FromResult(new JObject()))
        {
            CommandGeneratorList.Clear();
        }
    }

    [Fact]
    public async Task DeviceID_without_a_command_refuses_every_request()
    {
        var model = new NoGeneratorModel();
        var request = new JObject { ["key"] = "COMMAND", ["value"] = new JObject { ["type"] = "DEVICE_ID" } };
        for (int i = 0; i < 2; i++)
        {
            var answer = new TaskCompletionSource<int>();
            Assert.False(model.Request(request, (ok, detail) => answer.TrySetResult((int)detail["reason"]!)));
            // If the callback never fires, the 3-second delay wins the race and the test fails
            // instead of hanging.
            Assert.Same(answer.Task, await Task.WhenAny(answer.Task, Task.Delay(3000)));
            Assert.Equal(2, await answer.Task);
        }
    }
}

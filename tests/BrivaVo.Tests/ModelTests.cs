/*
 * Drives the BN2 and BD printer models with no network. Each model gets delegates that record what
 * it enqueues for sending, what it notifies and what it invokes as D2C calls, each into its own
 * concurrent queue. Tests call Request, or feed printer replies into ProcessSocketCommand, then
 * assert on the recorded commands, the callbacks, the parameters and the statuses. The models
 * answer on other threads, so waits poll against a deadline instead of sleeping a fixed time.
 */
using System.Collections.Concurrent;
using System.Net;
using BrivaVo.BD;
using BrivaVo.BN2;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrivaVo.Tests
{
    /// <summary>
    /// The printer models driven as the program drives them: requests in, enqueued commands out,
    /// the printer's replies fed back through ProcessSocketCommand.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Each command the model passed to its enqueue delegate, in order. Sent searches it by
        /// byte prefix. It is concurrent because the model may enqueue from background tasks while
        /// a test reads it.
        /// </summary>
        private readonly ConcurrentQueue<SocketCommand> sent = new();
        private readonly ConcurrentQueue<JObject> d2c = new();
        /// <summary>
        /// The BD warning test waits here for a notification whose type is "warning".
        /// </summary>
        private readonly ConcurrentQueue<JObject> notified = new();

        /// <summary>
        /// The id "BN2-20_123" matches DeviceID("BN2-20", "123"), which the connecting tests feed
        /// back. A device ID with another serial shuts the model out.
        /// </summary>
        private BN2Model NewBN2() => new("BN2-20_123", Enqueue, new ClosedAccessor(), Notify, Invoke);

        private BDModel NewBD() => new("BD-8_9", Enqueue, new ClosedAccessor(), Notify, Invoke);

        /// <summary>
        /// Returning true makes every send count as accepted, although nothing reaches a printer.
        /// </summary>
        private bool Enqueue(SocketCommand command) { sent.Enqueue(command); return true; }

        private Task<bool> Notify(JObject json) { notified.Enqueue(json); return Task.FromResult(true); }

        /// <summary>
        /// Every D2C call succeeds with result true, so the model never sees a D2C failure.
        /// </summary>
        private Task<JObject> Invoke(JObject json) { d2c.Enqueue(json); return Task.FromResult(new JObject { ["result"] = true }); }

        /// <summary>
        /// Builds an OPERATION request (Initialize, Sync, Finalize, ...) in the JObject shape that
        /// Request takes.
        /// </summary>
        private static JObject Operation(string type) =>
            JsonParser.FromObject<JObject>(new RequestJsonModel { Key = RequestJsonModel.REQUEST_KEYS.OPERATION, Value = new JObject { ["type"] = type } })!;

        /// <summary>
        /// A fake SNMP device-ID reply. The model compares its MDL and SN with its own id.
        /// </summary>
        private static SocketCommand DeviceID(string model, string serial) =>
            new() { protcol = "snmp", data = $"MFG:X;MDL:{model};SN:{serial};MODE:APPLICATION;", arrivalTime = DateTimeOffset.Now };

        /// <summary>
        /// Raw UI bytes as if they came from the printer. Going by the tests, 0x10 starts a
        /// request, 0x50 an ack, 0x30 a refused read and 0x00 a notify, followed by the function
        /// byte and the two role bytes.
        /// </summary>
        private static SocketCommand UI(params byte[] packet) => new() { protcol = "uicommand", data = packet, arrivalTime = DateTimeOffset.Now };

        /// <summary>
        /// Uses the machine's byte order, little-endian on the usual .NET targets, so Dword(5)
        /// gives 05 00 00 00.
        /// </summary>
        private static byte[] Dword(uint value) => BitConverter.GetBytes(value);

        /// <summary>
        /// Checks the condition before each 20 ms delay and returns as soon as it holds, at once if
        /// it already does. Past the deadline the Assert fails the test.
        /// </summary>
        private static async Task Until(Func<bool> condition, int seconds = 10)
        {
            for (var end = DateTimeOffset.Now.AddSeconds(seconds); !condition(); await Task.Delay(20))
            {
                Assert.True(DateTimeOffset.Now < end, "timed out");
            }
        }

        /// <summary>
        /// Compares only byte[] commands, so SNMP commands, whose data is a JObject, never match.
        /// </summary>
        private bool Sent(params byte[] header) => sent.Any(c => c.data is byte[] b && b.Take(header.Length).SequenceEqual(header));

        [Fact]
        public async Task RequestsThatNoHandlerTakesFailWithReasonMinusOne()
        {
            var model = NewBN2();
            var reasons = new ConcurrentQueue<int>();
            // The three requests have no handler: one has no key, one has the unknown key 99 and
            // one names an unknown operation. Each Request returns false, and each callback is
            // expected to give reason -1.
            Assert.False(model.Request(new JObject { ["foo"] = 1 }, (ok, detail) => reasons.Enqueue(detail!["reason"]!.Value<int>())));
            Assert.False(model.Request(new JObject { ["key"] = 99, ["value"] = new JObject() }, (ok, detail) => reasons.Enqueue(detail!["reason"]!.Value<int>())));
            Assert.False(model.Request(Operation("NoSuchOperation"), (ok, detail) => reasons.Enqueue(detail!["reason"]!.Value<int>())));
            // The callbacks may run after Request returns, so the test waits until all three have
            // arrived.
            await Until(() => reasons.Count == 3);
            Assert.All(reasons, reason => Assert.Equal(-1, reason));
        }

        [Fact]
        public async Task DeviceIDRequestIsAnsweredByTheReplyAndSetsTheParameters()
        {
            var model = NewBN2();
            var answered = new TaskCompletionSource<object?>();
            var request = JsonParser.FromObject<JObject>(new RequestJsonModel { Key = RequestJsonModel.REQUEST_KEYS.COMMAND, Value = new JObject { ["type"] = "DEVICE_ID" } })!;
            // The callback already sees the parameters of the reply.
            Assert.True(model.Request(request, (ok, detail) => answered.TrySetResult(ok ? model.Parameter.GetParameter("SN") : null)));
            // The request sends exactly one SNMP read, of the device-ID OID, and nothing else
            // before the reply.
            var command = Assert.Single(sent);
            Assert.Equal(("snmp", "1.3.6.1.4.1.25816.3.2.1.1"), (command.protcol, ((JObject)command.data)["mib"]!.ToString()));

            model.ProcessSocketCommand(DeviceID("BN2-20", "123"));
            Assert.Equal("123", await answered.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal(("BN2-20", "123"), (model.Parameter.GetParameter("MDL"), model.Parameter.GetParameter("SN")));
            Assert.Equal(PrinterConnectStatusEnum.Connected, model.ConnectionStatus);
        }

        [Fact]
        public async Task DeviceIDOfAnotherPrinterShutsTheModelOut()
        {
            var model = NewBN2();
            model.SetPort(IPAddress.Loopback);
            model.ProcessSocketCommand(DeviceID("BN2-20", "999"));
            Assert.Equal(PrinterConnectStatusEnum.NotOpen, model.ConnectionStatus);
            Assert.Equal(new IPAddress(new byte[4]), model.GetPort());
            var refused = new TaskCompletionSource<int>();
            // A shut-out model refuses requests with reason -2, unlike the -1 of a request that no
            // handler takes.
            Assert.False(model.Request(Operation("Sync"), (ok, detail) => refused.TrySetResult(detail!["reason"]!.Value<int>())));
            Assert.Equal(-2, await refused.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public async Task SyncFetchesAllParametersThenBroadcastsMoveTheDisplayStatus()
        {
            var model = NewBN2();
            var changes = new ConcurrentQueue<string>();
            model.PropertyChanged += (s, e) => changes.Enqueue(e.PropertyName!);
            model.SetPort(IPAddress.Loopback);
            Assert.True(model.Request(Operation("Initialize"), null));
            model.ProcessSocketCommand(DeviceID("BN2-20", "123"));
            Assert.True(model.Request(Operation("Sync"), null));

            // The sync asks for the last broadcast index; with nothing synchronized before, it loads every parameter.
            await Until(() => Sent(0x10, 0x01, 0x02, 0x09));
            int before = sent.Count;
            // Acks the last-index read (function 0x01, role 0x0209) with index 5. This lets the
            // full load go ahead.
            model.ProcessSocketCommand(UI([0x50, 0x01, 0x02, 0x09, .. Dword(5)]));
            await Until(() => Sent(0x10, 0x01, 0x01, 0x00) && Sent(0x10, 0x02, 0x04, 0x08));
            await Task.Delay(200);
            // Takes only the commands sent after the ack. More than 20 distinct reads with no
            // duplicates shows that each parameter is read once.
            var all = sent.Skip(before).Select(c => Convert.ToHexString((byte[])c.data)).ToList();
            Assert.True(all.Count > 20);
            Assert.Equal(all.Count, all.Distinct().Count());

            // A refused read ends the full load; the model is then in step and applies the next broadcast.
            model.ProcessSocketCommand(UI(0x30, 0x01, 0x01, 0x00, 0x05, 0x00));
            // The delay gives the refusal time to end the load. The display status stays Unknown
            // until a broadcast is applied.
            await Task.Delay(300);
            Assert.Equal(PrinterDisplayStatusEnum.Unknown, model.DisplayStatus);
            // A notify of function 0x01, role 0x0000: state 7, detail 1, then dwords 1 and 1, then
            // broadcast index 6, which comes right after the acked 5. State 7 is expected to give
            // Printing.
            model.ProcessSocketCommand(UI([0x00, 0x01, 0x00, 0x00, 0x07, 0x00, 0x01, 0x00, .. Dword(1), .. Dword(1), .. Dword(6)]));
            Assert.Equal(PrinterDisplayStatusEnum.Printing, model.DisplayStatus);
            // The broadcast after it is in sequence too, and is applied at once.
            model.ProcessSocketCommand(UI([0x00, 0x01, 0x00, 0x00, 0x04, 0x00, 0x01, 0x00, .. Dword(2), .. Dword(2), .. Dword(7)]));
            Assert.Equal(PrinterDisplayStatusEnum.Ready, model.DisplayStatus);
            Assert.Contains("DisplayStatus", changes);
            Assert.Contains("ConnectionStatus", changes);

            // Finalize stops the polling: the device-ID poll, free again once answered, sends no more.
            Assert.True(model.Request(Operation("Finalize"), null));
            // Answers the outstanding device-ID poll, so a later SNMP command could only come from
            // a new poll.
            model.ProcessSocketCommand(DeviceID("BN2-20", "123"));
            int count = sent.Count(c => c.protcol == "snmp");
            // If polling still ran, a new SNMP command would be expected within this 5.5 s wait.
            await Task.Delay(5500);
            Assert.Equal(count, sent.Count(c => c.protcol == "snmp"));
        }

        [Fact]
        public async Task UIServiceReadOfOneOperationIsSentAndAnswered()
        {
            var model = NewBN2();
            model.ProcessSocketCommand(DeviceID("BN2-20", "123"));
            var answered = new TaskCompletionSource<bool>();
            var request = JsonParser.FromObject<JObject>(new RequestJsonModel
            {
                Key = RequestJsonModel.REQUEST_KEYS.UI_SERVICE,
                Value = new JObject { ["type"] = "UI_COMMAND", ["argument"] = new JObject { ["key"] = "GET_CONSUMPTION_BY_PRINT_COMMAND_0001" } },
            })!;
            Assert.True(model.Request(request, (ok, detail) => answered.TrySetResult(ok)));
            // Checked with no wait: the UI read of operation 0001 (role 0x0522, operand 01 00) has
            // gone out before Request returns.
            Assert.True(Sent(0x10, 0x01, 0x05, 0x22, 0x01, 0x00));
            model.ProcessSocketCommand(UI([0x50, 0x01, 0x05, 0x22, 0x01, 0x00, .. Dword(100)]));
            Assert.True(await answered.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            // The ack's dword 100 is stored under key "1" of CONSUMPTION_BY_PRINT.
            Assert.Equal(100, JsonParser.FromObject<JObject>(model.Parameter.GetParameter("CONSUMPTION_BY_PRINT"))!["1"]!.Value<int>());
        }

        [Fact]
        public async Task FullLoadIsNotAnsweredByAnAckThatArrivesWhileItsReadsAreSent()
        {
            BN2Model? model = null;
            // The printer answers the last-index poll while the first read of the load is queued.
            model = new BN2Model("BN2-20_123", command =>
            {
                // The first time a command is enqueued, sent is still empty. At that point the
                // last-index ack is fed in on another thread, and the delegate waits up to 300 ms
                // before recording the command.
                if (sent.IsEmpty)
                {
                    Task.Run(() => model!.ProcessSocketCommand(UI([0x50, 0x01, 0x02, 0x09, .. Dword(5)]))).Wait(300);
                }
                return Enqueue(command);
            }, new ClosedAccessor(), Notify, Invoke);
            model.ProcessSocketCommand(DeviceID("BN2-20", "123"));
            var answered = new TaskCompletionSource<bool>();
            var request = JsonParser.FromObject<JObject>(new RequestJsonModel { Key = RequestJsonModel.REQUEST_KEYS.COMMAND, Value = new JObject { ["type"] = "UI_COMMAND", ["argument"] = "GET_ALL_PARAM" } })!;
            Assert.True(model.Request(request, (ok, detail) => answered.TrySetResult(ok)));
            await Task.Delay(500);
            Assert.True(sent.Count > 20);
            // The full load was sent, yet the GET_ALL_PARAM callback has not fired. The ack that
            // arrived while the reads were being queued does not count as the load's answer.
            Assert.False(answered.Task.IsCompleted);
        }

        [Fact]
        public async Task EnabledD2CFunctionInvokesD2COnAParameterChange()
        {
            var model = NewBN2();
            // With settings Enabled, a parameter change is expected to produce a D2C call to the
            // printer's jobs endpoint.
            model.ConnectionSettings = PrinterConnectSettingsEnum.Enabled;
            Assert.True(model.Request(Operation("Initialize"), null));
            try
            {
                await Task.Delay(100);
                model.ProcessSocketCommand(UI(0x50, 0x01, 0x01, 0x08));
                await Until(() => d2c.Any(json => $"{json["endpoint"]}" == "printers/jobs/BN2-20_123"));
            }
            finally
            {
                // Finalize in finally stops the background work the Initialize started, even when
                // the wait fails.
                model.Request(Operation("Finalize"), null);
            }
        }

        [Fact]
        public async Task BDWarningThatComesOnIsNotified()
        {
            var model = NewBD();
            // An ack for role 0x0101 that carries no parameter byte notifies nothing. The same ack
            // with one parameter byte leads to a warning notification.
            model.ProcessSocketCommand(UI(0x50, 0x01, 0x01, 0x01));
            Assert.Empty(notified);
            model.ProcessSocketCommand(UI(0x50, 0x01, 0x01, 0x01, 0x00));
            await Until(() => notified.Any(json => $"{json["type"]}" == "warning"));
        }
    }
}

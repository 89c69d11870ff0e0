/*
 * Tests the offline utility against PrinterStub, which listens on loopback. The tests cover
 * searching for a printer by device ID, the UI and remote command senders, creating a printer
 * model and its connection result, broadcast delivery, parsing mDNS replies through the private
 * GetmDNSList, and parsing device-ID strings. The stub and the program bind fixed ports, so every
 * test joins one collection that runs without parallelism. Each stub is disposed by using so its
 * ports are free for the next test.
 */
using System.Net;
using System.Reflection;
using System.Text;
using BrivaVo.Common;
using BrivaVo.OfflineUtility.Models;
using BrivaVo.OfflineUtility.Models.PrinterSearch;
using BrivaVo.OfflineUtility.Models.Sender;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;
using static BrivaVo.OfflineUtility.Models.PrinterSearch.mDNSSender;

namespace BrivaVo.Tests;

// The program and the printer stand-in use fixed ports (UDP 161, TCP 9500, UDP 60501).
[CollectionDefinition("Printer ports", DisableParallelization = true)]
public class PrinterPortsCollection
{
}

[Collection("Printer ports")]
public class OfflineUtilityTests
{
    /// <summary>
    /// The direct searches and the senders all target loopback, where the stub listens.
    /// </summary>
    static readonly IPAddress Local = IPAddress.Loopback;

    /// <summary>
    /// Starts the stub before returning, so callers can send to it at once. Callers own it and
    /// dispose it.
    /// </summary>
    static PrinterStub Printer(string model = "BN2-20", string serial = "A1234", string mode = "APPLICATION")
    {
        var stub = new PrinterStub(model, serial, mode);
        stub.Start();
        return stub;
    }

    /// <summary>
    /// Makes up to 300 checks 100 ms apart, about 30 s, running each on every round, for example to
    /// resend a broadcast. It returns the final result, so the caller's Assert reports a timeout.
    /// </summary>
    static async Task<bool> Until(Func<bool> condition, Action? each = null)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            each?.Invoke();
            await Task.Delay(100);
        }
        return condition();
    }

    [Fact]
    public void Search_reads_model_and_serial_from_the_device_ID()
    {
        using var stub = Printer();
        Assert.True(PrinterSearcher.SearchPrinterInfo(Local, out var info));
        // The machine id is the model and the serial joined by an underscore, and BN2-20 maps to
        // the BN2 utility library.
        Assert.Equal("BN2-20_A1234", info!.Machineid);
        Assert.Equal("BN2", info.Model);
        Assert.Equal("BN2.dll", info.DllName);
    }

    [Fact]
    public async Task Auto_search_finds_the_printer_on_this_machine()
    {
        // The one test that sends the program's SNMP broadcast and mDNS query.
        using var stub = Printer();
        var found = await PrinterSearcher.SearchPrinter();
        var info = Assert.Single(found, p => p.Machineid == "BN2-20_A1234");
        Assert.Equal("BN2.dll", info.DllName);
    }

    [Fact]
    public void Search_refuses_a_printer_in_boot_mode()
    {
        using var stub = Printer(mode: "IPL");
        Assert.False(PrinterSearcher.SearchPrinterInfo(Local, out _));
    }

    [Fact]
    public void Search_finds_no_utility_for_an_unknown_model()
    {
        using var stub = Printer(model: "XY-100");
        Assert.True(PrinterSearcher.SearchPrinterInfo(Local, out var info));
        // An unknown model is still found, but it gets an empty DllName, meaning no utility.
        Assert.Equal("", info!.DllName);
    }

    [Fact]
    public async Task UI_command_reply_reaches_the_callback()
    {
        using var stub = Printer();
        // The stub answers the request 10 01 02 09 with 50 01 02 09 followed by these bytes, as
        // the next asserts check.
        stub.AckParams[(0x01, 0x0209)] = [5, 0, 0, 0];
        var replies = new List<SocketCommand>();
        var result = await new UICommandSender(replies.Add, () => Local)
            .Send(new SocketCommand { protcol = "uicommand", data = new byte[] { 0x10, 0x01, 0x02, 0x09 } });
        Assert.Equal(SendResult.NO_ERROR, result);
        Assert.Equal(new byte[] { 0x50, 0x01, 0x02, 0x09, 5, 0, 0, 0 }, Assert.Single(replies).data);
    }

    [Fact]
    public async Task Remote_status_read_returns_the_printer_value()
    {
        using var stub = Printer();
        stub.RemoteValues[0x0005] = [1, 2, 3, 4];
        var replies = new List<SocketCommand>();
        var result = await new RemoteCommandSender(replies.Add, () => Local)
            .Send(new SocketCommand { protcol = "remote", data = new JObject { ["cmd"] = 5, ["type"] = "GET" } });
        var reply = (JObject)Assert.Single(replies).data;
        Assert.Equal(SendResult.NO_ERROR, result);
        Assert.True((bool)reply["result"]!);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, reply["argument"]!.ToObject<byte[]>());

        // A read that the printer refuses fails.
        stub.RemoteRefused[0x0005] = true;
        await new RemoteCommandSender(replies.Add, () => Local)
            .Send(new SocketCommand { protcol = "remote", data = new JObject { ["cmd"] = 5, ["type"] = "GET" } });
        Assert.False((bool)((JObject)replies.Last().data)["result"]!);
    }

    [Fact]
    public async Task Model_created_for_the_printer_connects()
    {
        using var stub = Printer();
        Assert.True(PrinterInstance.CreatePrinterModel(Local, "BN2-20", "A1234"));
        // The model connects on its own threads, so the test polls the status.
        Assert.True(await Until(() => PrinterInstance.Printer!.ConnectionStatus == PrinterConnectStatusEnum.Connected));
    }

    [Fact]
    public async Task Model_for_another_serial_is_shut_out()
    {
        using var stub = Printer(serial: "B5678");
        Assert.True(PrinterInstance.CreatePrinterModel(Local, "BN2-20", "A1234"));
        Assert.True(await Until(() => PrinterInstance.Printer!.ConnectionStatus == PrinterConnectStatusEnum.NotOpen));
        Assert.Equal(new IPAddress(new byte[4]), PrinterInstance.Printer!.GetPort());
    }

    [Fact]
    public async Task Failed_send_sets_the_status_to_error()
    {
        // No printer listens: the device-ID read gets no answer.
        Assert.True(PrinterInstance.CreatePrinterModel(Local, "BN2-20", "A1234"));
        Assert.True(await Until(() => PrinterInstance.Printer!.ConnectionStatus == PrinterConnectStatusEnum.Error));
    }

    [Fact]
    public async Task Broadcast_reaches_the_model()
    {
        using var stub = Printer();
        // Answers the model's last-index read with 5 so the model can sync.
        stub.AckParams[(0x01, 0x0209)] = [5, 0, 0, 0];
        Assert.True(PrinterInstance.CreatePrinterModel(Local, "BN2-20", "A1234"));
        // UI state notify: state 4, detail 0, sequence 0, state index 1; index 0xFFFFFFFF is
        // applied at once once the model syncs.
        byte[] notify = [0x00, 0x01, 0x00, 0x00, 4, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0];
        Assert.True(await Until(() => PrinterInstance.Printer!.Parameter.GetParameter("UI_STATE") is not null,
            () => PrinterStub.SendBroadcast(notify, 0xFFFFFFFF)));
        Assert.Equal(4L, Convert.ToInt64(PrinterInstance.Printer!.Parameter.GetParameter("UI_STATE")));
    }

    // mDNS reply: header, then PTR "_printer._tcp.local" -> "BN2" + pointer, and TXT, A and
    // SRV (port 9100) records named by a pointer to that instance name.
    static byte[] MdnsReply(byte flagsHigh)
    {
        // DNS header: id 0, flags flagsHigh and 0, no questions, one answer and three additional
        // records. 0x84 sets the response and authoritative bits, and 0x00 makes it a query.
        var packet = new List<byte> { 0, 0, flagsHigh, 0, 0, 0, 0, 1, 0, 0, 0, 3 };
        // Each record is name, type (high byte 0), class 0x8001 (cache-flush bit with IN), TTL
        // 120, a one-byte length after a zero high byte, then data. The data must stay under 256
        // bytes.
        void Record(byte[] name, byte type, byte[] data) =>
            packet.AddRange([.. name, 0, type, 0x80, 1, 0, 0, 0, 120, 0, (byte)data.Length, .. data]);
        static byte[] Label(string text) => [(byte)text.Length, .. Encoding.ASCII.GetBytes(text)];
        Record([.. Label("_printer"), .. Label("_tcp"), .. Label("local"), 0], 12, [.. Label("BN2"), 0xC0, 12]);
        // The PTR data just written is 6 bytes long: the label "BN2" (4 bytes) and the pointer C0
        // 0C (2 bytes). This pointer is aimed at that data, so it names "BN2._printer._tcp.local".
        byte[] instance = [0xC0, (byte)(packet.Count - 6)];
        Record(instance, 16, [.. Label("usb_MFG=BrivaVo"), .. Label("usb_MDL=BN2-20")]);
        Record(instance, 1, [127, 0, 0, 1]);
        // SRV data is priority 0, weight 0, port 0x238C = 9100, then a target that points to
        // offset 21, where the "_tcp" label starts.
        Record(instance, 33, [0, 0, 0, 0, 0x23, 0x8C, .. Label("BN2"), 0xC0, 21]);
        return packet.ToArray();
    }

    static List<DNSRecordItemHolder> ReadMdns(byte[] reply)
    {
        // Invoke fills the list passed in args[0], so the result is read back from that slot.
        // Reflection is needed because the method is private.
        object[] args = [new List<DNSRecordItemHolder>(), new List<KeyValuePair<IPAddress, byte[]>> { new(Local, reply) }];
        typeof(mDNSSender).GetMethod("GetmDNSList", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, args);
        return (List<DNSRecordItemHolder>)args[0];
    }

    [Fact]
    public void mDNS_reply_of_the_maker_gives_a_printer_record()
    {
        var holder = Assert.Single(ReadMdns(MdnsReply(0x84)));
        var record = new RDGmDNSRecord(holder);
        Assert.Equal(9100, Assert.Single(holder.ItemList.OfType<DNSSRVRecordItem>()).port);
        Assert.True(record.enable);
        Assert.Equal("BN2-20", record.mdl);
        Assert.Equal("BN2._printer._tcp.local", record.domain_name);
        Assert.Equal(Local, Assert.Single(record.ip_address_list));
    }

    [Fact]
    public void mDNS_query_is_not_read_as_a_reply()
    {
        // A packet with flags 0 is a query, so no record is taken from it.
        Assert.Empty(ReadMdns(MdnsReply(0x00)));
    }

    [Fact]
    public void mDNS_search_whose_port_is_taken_does_not_block_the_next_one()
    {
        // The port is held here, so the search fails at its bind, before it sends anything.
        using var holder = new System.Net.Sockets.UdpClient(System.Net.Sockets.AddressFamily.InterNetwork) { ExclusiveAddressUse = true };
        // If the port cannot be held exclusively here, the test returns early without checking
        // anything.
        try { holder.Client.Bind(new IPEndPoint(IPAddress.Any, 5353)); }
        catch (System.Net.Sockets.SocketException) { return; }
        var holders = new List<DNSRecordItemHolder>();
        Assert.Throws<System.Net.Sockets.SocketException>(() => SearchmDNSInfo(PRINTER_QNAME, ref holders, 100, 100, false));
        // The second search throws the same bind error rather than hanging, so the failed first
        // search has left nothing behind that blocks it.
        Assert.Throws<System.Net.Sockets.SocketException>(() => SearchmDNSInfo(PRINTER_QNAME, ref holders, 100, 100, false));
    }

    [Fact]
    public void Device_ID_status_takes_the_first_state_in_priority()
    {
        // Record 00 (status version) "01", record 01 (operating state) PRINTING | READY.
        var status = PrinterPacketAnalysis.DeviceIDValue2deviceIDState("000201" + "010830000000");
        Assert.Equal("01", status.STATUSVERSION);
        Assert.Equal("PRINTING", status.NOWSTATE);
        // A record longer than what is left ends the parse and keeps what came before.
        Assert.Null(PrinterPacketAnalysis.DeviceIDValue2deviceIDState("000201" + "0108300").NOWSTATE);
    }

    [Fact]
    public void Device_ID_value_parse_stops_at_an_entry_without_a_colon()
    {
        var value = new RDGdeviceIDValue();
        // The empty entry between ";;" has no colon. Parsing stops there, so VER after it is never
        // read and FirmwareVersion is null.
        value.Packet2deviceIDValue("MDL:BN2-20;SID:A1;MODE:IPL;;VER:2.00".Split(';'));
        Assert.Equal("BN2-20", value.ProductName());
        Assert.Equal("A1", value.SerialNumber());
        Assert.True(value.IsIPLMode());
        Assert.Null(value.FirmwareVersion());
    }
}

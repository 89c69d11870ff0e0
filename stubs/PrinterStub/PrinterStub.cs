// PrinterStub: a stand-in for the network printer that the offline utility
// (BrivaVo.OfflineUtility) talks to, for runs and tests on this machine. It is written from
// what its code sends and expects to read, references nothing of the product, and listens
// on every IPv4 address of this machine (so the auto search's SNMP broadcast reaches it), on the
// fixed ports the code uses:
//  - UDP 161: an SNMP v1 GET of the device-ID OID 1.3.6.1.4.1.25816.3.2.1.1 is answered with
//    the device-ID string "MFG:...;MDL:<model>;...;SN:<serial>;MODE:<mode>;" (SNMPProtocol.cs,
//    DeviceIDCommander.cs, RDGdeviceIDValue.cs). Other OIDs get no answer.
//  - TCP 9500: UI command frames as UICommandSender.cs writes them ([size][4-byte client IP]
//    [type func role(2, big-endian) params]) get an ack: the same header with the ack bit
//    (0x40) in the type, the parameters set for (func, role) (none by default) and a 0
//    terminator. Remote command frames as RemoteCommandSender.cs writes them (03 size(2) 00
//    cmd(2) type args checksum) get an ack frame of the same cmd, ready, carrying for a status
//    read (type 01, args 00 n) n bytes of the value set for cmd (zeros by default); a cmd set
//    as refused gets a nack frame instead.
//  - UDP 60501: SendBroadcast sends a UI notify (command bytes + 4-byte index, little-endian)
//    to 127.0.0.1, as the printer reports to the PC (UDPReceiver.cs).
// It keeps no device state and never reports "not ready".
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Stubs;

public sealed class PrinterStub : IDisposable
{
    public const int SnmpPort = 161;
    public const int CommandPort = 9500;
    public const int BroadcastPort = 60501;
    public const string DeviceIdOid = "1.3.6.1.4.1.25816.3.2.1.1";

    /// <summary>Where UI broadcasts are sent from and to (the PC on this machine).</summary>
    public static readonly IPAddress Address = IPAddress.Loopback;

    /// <summary>Where SNMP and commands are heard: every IPv4 address of this machine.</summary>
    public static readonly IPAddress ListenAddress = IPAddress.Any;

    private static readonly byte[] DeviceIdOidBytes = EncodeOid(DeviceIdOid);

    private UdpClient? snmp;
    private TcpListener? listener;
    private CancellationTokenSource? cts;
    private readonly List<Task> loops = new();

    public PrinterStub(string model, string serial, string mode = "APPLICATION")
    {
        Model = model;
        Serial = serial;
        Mode = mode;
    }

    public string Model { get; }
    public string Serial { get; }
    /// <summary>Boot mode in the device ID: APPLICATION, or IPL (boot loader).</summary>
    public string Mode { get; }

    public string DeviceId => $"MFG:BrivaVo;MDL:{Model};CLASS:PRINTER;VER:1.00;SN:{Serial};MODE:{Mode};";

    /// <summary>Parameter bytes put after the header of the ack for (function, role).</summary>
    public ConcurrentDictionary<(byte Func, ushort Role), byte[]> AckParams { get; } = new();

    /// <summary>Value returned by a remote status read of cmd.</summary>
    public ConcurrentDictionary<ushort, byte[]> RemoteValues { get; } = new();

    /// <summary>Remote commands whose frames are nacked.</summary>
    public ConcurrentDictionary<ushort, bool> RemoteRefused { get; } = new();

    public void Start()
    {
        cts = new CancellationTokenSource();
        snmp = new UdpClient(new IPEndPoint(ListenAddress, SnmpPort));
        listener = new TcpListener(ListenAddress, CommandPort);
        listener.Start();
        loops.Add(SnmpLoop(snmp, cts.Token));
        loops.Add(AcceptLoop(listener, cts.Token));
    }

    public void Stop()
    {
        if (cts == null)
        {
            return;
        }
        cts.Cancel();
        snmp?.Dispose();
        listener?.Stop();
        Task.WaitAll(loops.ToArray(), TimeSpan.FromSeconds(5));
        loops.Clear();
        cts.Dispose();
        cts = null;
    }

    public void Dispose() => Stop();

    /// <summary>Sends a UI notify from 127.0.0.1 to the PC's UDP 60501.</summary>
    public static void SendBroadcast(byte[] command, uint index)
    {
        using var udp = new UdpClient(new IPEndPoint(Address, 0));
        var datagram = command.Concat(BitConverter.GetBytes(index)).ToArray();
        if (!BitConverter.IsLittleEndian)
        {
            Array.Reverse(datagram, command.Length, 4);
        }
        udp.Send(datagram, datagram.Length, new IPEndPoint(Address, BroadcastPort));
    }

    private async Task SnmpLoop(UdpClient udp, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                var rx = await udp.ReceiveAsync(ct);
                if (AnswerSnmp(rx.Buffer) is byte[] reply)
                {
                    await udp.SendAsync(reply, rx.RemoteEndPoint, ct);
                }
            }
            catch (SocketException)
            {
            }
            catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
            {
                break;
            }
        }
    }

    /// <summary>
    /// GetRequest: SEQUENCE { version, community, [A0] { request-id, error-status, error-index,
    /// SEQUENCE { SEQUENCE { OID, NULL } } } }. The GetResponse [A2] echoes version, community,
    /// request-id and OID and carries the device ID as an OCTET STRING.
    /// </summary>
    private byte[]? AnswerSnmp(byte[] request)
    {
        int p = 0, m = 0, d = 0, l = 0, v = 0;
        if (!ReadTlv(request, ref p, out var tag, out var message) || tag != 0x30
            || !ReadTlv(message, ref m, out _, out var version)
            || !ReadTlv(message, ref m, out _, out var community)
            || !ReadTlv(message, ref m, out tag, out var pdu) || tag != 0xA0
            || !ReadTlv(pdu, ref d, out _, out var requestId)
            || !ReadTlv(pdu, ref d, out _, out _)
            || !ReadTlv(pdu, ref d, out _, out _)
            || !ReadTlv(pdu, ref d, out _, out var list)
            || !ReadTlv(list, ref l, out _, out var bind)
            || !ReadTlv(bind, ref v, out _, out var oid)
            || !oid.SequenceEqual(DeviceIdOidBytes))
        {
            return null;
        }
        var value = Tlv(0x04, Encoding.ASCII.GetBytes(DeviceId));
        var varbind = Tlv(0x30, Tlv(0x30, [.. Tlv(0x06, oid), .. value]));
        var response = Tlv(0xA2, [.. Tlv(0x02, requestId), .. Tlv(0x02, [0]), .. Tlv(0x02, [0]), .. varbind]);
        return Tlv(0x30, [.. Tlv(0x02, version), .. Tlv(0x04, community), .. response]);
    }

    private async Task AcceptLoop(TcpListener tcp, CancellationToken ct)
    {
        var clients = new List<Task>();
        while (!ct.IsCancellationRequested)
        {
            try
            {
                var client = await tcp.AcceptTcpClientAsync(ct);
                clients.RemoveAll(t => t.IsCompleted);
                clients.Add(Serve(client, ct));
            }
            catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException or SocketException)
            {
                break;
            }
        }
        await Task.WhenAll(clients);
    }

    /// <summary>Answers frames on one connection until the PC closes it.</summary>
    private async Task Serve(TcpClient client, CancellationToken ct)
    {
        using (client)
        {
            var ns = client.GetStream();
            try
            {
                var first = new byte[1];
                while (await ns.ReadAtLeastAsync(first, 1, false, ct) == 1)
                {
                    byte[] reply;
                    if (first[0] == 0x03)
                    {
                        // Remote command: 03, size (big-endian), then size + 1 bytes.
                        var head = new byte[2];
                        await ns.ReadExactlyAsync(head, ct);
                        var rest = new byte[((head[0] << 8) | head[1]) + 1];
                        await ns.ReadExactlyAsync(rest, ct);
                        reply = AnswerRemote(rest);
                    }
                    else
                    {
                        // UI command: size, then 4 bytes of the PC's address and the command.
                        var frame = new byte[first[0]];
                        await ns.ReadExactlyAsync(frame, ct);
                        reply = AnswerUICommand(frame[4..]);
                    }
                    await ns.WriteAsync(reply, ct);
                }
            }
            catch (Exception e) when (e is IOException or OperationCanceledException or ObjectDisposedException)
            {
            }
        }
    }

    private byte[] AnswerUICommand(byte[] command)
    {
        if (command.Length < 4)
        {
            return Encoding.ASCII.GetBytes("NACK\0");
        }
        var func = command[1];
        var role = (ushort)((command[2] << 8) | command[3]);
        byte[] ack = [(byte)(command[0] | 0x40), func, command[2], command[3]];
        return [.. ack, .. AckParams.GetValueOrDefault((func, role), []), 0x00];
    }

    /// <summary>rest = 00, cmd (big-endian), type, arguments, checksum.</summary>
    private byte[] AnswerRemote(byte[] rest)
    {
        // A frame too short to hold a command is the stream query: answer "no more data".
        if (rest.Length < 5)
        {
            return [0x03, 0x00, 0x00, 0x00, 0xFC];
        }
        var cmd = (ushort)((rest[1] << 8) | rest[2]);
        var argument = Array.Empty<byte>();
        if (rest[3] == 0x01 && rest.Length >= 7)
        {
            argument = new byte[rest[5]];
            var value = RemoteValues.GetValueOrDefault(cmd, []);
            Array.Copy(value, argument, Math.Min(value.Length, argument.Length));
        }
        var size = argument.Length + 4;
        byte ack = (byte)(RemoteRefused.ContainsKey(cmd) ? 0x01 : 0x00);
        byte[] frame = [0x03, (byte)(size >> 8), (byte)size, ack, rest[1], rest[2], 0x00, .. argument, 0x00];
        byte sum = 0;
        foreach (var b in frame)
        {
            sum += b;
        }
        frame[^1] = (byte)~sum;
        return frame;
    }

    private static bool ReadTlv(byte[] buffer, ref int pos, out byte tag, out byte[] content)
    {
        tag = 0;
        content = [];
        if (pos + 2 > buffer.Length)
        {
            return false;
        }
        tag = buffer[pos++];
        int length = buffer[pos++];
        if (length > 0x80)
        {
            var count = length - 0x80;
            length = 0;
            for (var i = 0; i < count && pos < buffer.Length; i++)
            {
                length = (length << 8) | buffer[pos++];
            }
        }
        if (pos + length > buffer.Length)
        {
            return false;
        }
        content = buffer[pos..(pos + length)];
        pos += length;
        return true;
    }

    private static byte[] Tlv(byte tag, byte[] content)
    {
        byte[] length = content.Length switch
        {
            < 0x80 => [(byte)content.Length],
            < 0x100 => [0x81, (byte)content.Length],
            _ => [0x82, (byte)(content.Length >> 8), (byte)content.Length],
        };
        return [tag, .. length, .. content];
    }

    private static byte[] EncodeOid(string oid)
    {
        var fields = oid.Split('.').Select(uint.Parse).ToArray();
        var bytes = new List<byte> { (byte)(fields[0] * 40 + fields[1]) };
        foreach (var field in fields.Skip(2))
        {
            var group = new List<byte> { (byte)(field & 0x7F) };
            for (var rest = field >> 7; rest > 0; rest >>= 7)
            {
                group.Insert(0, (byte)(0x80 | (rest & 0x7F)));
            }
            bytes.AddRange(group);
        }
        return bytes.ToArray();
    }
}

// Runs the printer stand-in (PrinterStub.cs) on every IPv4 address of this machine until Ctrl+C.
// Usage: PrinterStub MODEL SERIAL [--mode APPLICATION|IPL] [--ack FF:RRRR=HEX]... [--remote CCCC=HEX]...
//   --ack    parameter bytes of the UI ack for function FF and role RRRR (hex)
//   --remote value of a remote status read of command CCCC (hex)
// While it runs, a line "broadcast INDEX [HEX]" on standard input sends a UI notify of the command
// bytes HEX (default 00010000: notify, function 0x01, role 0x0000) with that index to UDP 60501.
using Stubs;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: PrinterStub MODEL SERIAL [--mode MODE] [--ack FF:RRRR=HEX]... [--remote CCCC=HEX]...");
    return 2;
}

var mode = "APPLICATION";
var acks = new List<string>();
var remotes = new List<string>();
for (var i = 2; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--mode": mode = args[i + 1]; break;
        case "--ack": acks.Add(args[i + 1]); break;
        case "--remote": remotes.Add(args[i + 1]); break;
        default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
    }
}

using var stub = new PrinterStub(args[0], args[1], mode);
foreach (var ack in acks)
{
    var (key, hex) = (ack.Split('=')[0].Split(':'), ack.Split('=')[1]);
    stub.AckParams[(Convert.ToByte(key[0], 16), Convert.ToUInt16(key[1], 16))] = Convert.FromHexString(hex);
}
foreach (var remote in remotes)
{
    stub.RemoteValues[Convert.ToUInt16(remote.Split('=')[0], 16)] = Convert.FromHexString(remote.Split('=')[1]);
}

stub.Start();
Console.WriteLine($"PrinterStub on {PrinterStub.ListenAddress}: SNMP udp/{PrinterStub.SnmpPort}, commands tcp/{PrinterStub.CommandPort}; device ID {stub.DeviceId}");

var stop = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
_ = Task.Run(() =>
{
    string? line;
    while ((line = Console.ReadLine()) != null)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 2 && words[0] == "broadcast" && uint.TryParse(words[1], out var index))
        {
            PrinterStub.SendBroadcast(Convert.FromHexString(words.Length > 2 ? words[2] : "00010000"), index);
            Console.WriteLine($"broadcast {index} sent to udp/{PrinterStub.BroadcastPort}");
        }
    }
});
await stop.Task;
return 0;

/*
 * Finds SNMP responders on each local IPv4 subnet by sending broadcast queries, and returns their
 * addresses with each one listed once. GetDirectedBroadcastAddress derives one directed broadcast
 * address per active interface. GetIPList sends two queries per address, for two different OIDs,
 * in parallel, then merges the addresses of the responders. Reply payloads are discarded, and
 * PrinterSearcher then queries each address again on its own.
 */
using BrivaVo.OfflineUtility.Models.Constants;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
	internal class SNMPSearcher
    {
        public static async Task<List<IPAddress>> GetIPList()
        {
            var broadcastAddresses = GetDirectedBroadcastAddress();
            var tasks = new List<Task<List<KeyValuePair<IPAddress, byte[]>>>>();
            foreach (var broadcastAddress in broadcastAddresses)
            {
                if (IPAddress.TryParse(broadcastAddress,out var ipAddress))
                {
                    tasks.Add(Task.Run(() =>
                    {
                        var ipList = new List<KeyValuePair<IPAddress, byte[]>> { };
                        // On -1 the list is cleared, so no partial entries from a failed query are
                        // counted.
                        if (SNMPProtocol.Get(ipList, ipAddress, "get", "1.3.6.1.4.1.25816.3.2.1.1", true, 2000, 2000, "") == -1)
                        {
                            // 取得処理がエラーで終了した場合は念のためリストを初期化
                            ipList.Clear();
                        }
                        return ipList;
                    }));
                    tasks.Add(Task.Run(() =>
                    {
                        var ipList = new List<KeyValuePair<IPAddress, byte[]>> { };
                        if (SNMPProtocol.Get(ipList, ipAddress, "get", "1.3.6.1.4.1.1229.2.2.2.1.24.1", true, 2000, 2000, "") == -1)
                        {
                            // 取得処理がエラーで終了した場合は念のためリストを初期化
                            ipList.Clear();
                        }
                        return ipList;
                    }));
                }
            }

            // All queries run at the same time and are awaited together.
            var allTasks = await Task.WhenAll(tasks);

            var tmpIpList = new List<IPAddress>();

            foreach (var ips in allTasks)
            {
                foreach (var found in ips)
                {
                    // Only responder addresses are kept, in the order first seen and each once,
                    // even if an address answered both OIDs or was reached through several
                    // interfaces.
                    if (!tmpIpList.Contains(found.Key))
                    {
                        tmpIpList.Add(found.Key);
                    }
                }
            }
            return tmpIpList;
        }
        private static List<string> GetDirectedBroadcastAddress()
        {
            var addresses = new List<string>();
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel) { continue; }

                var ipStr = string.Empty;
                var maskStr = string.Empty;

                // Only the first IPv4 address of each interface is used. An interface with none
                // leaves ipStr empty, which splits into one piece and is skipped below.
                foreach (var addr in nic.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipStr = addr.Address.ToString();
                        maskStr = addr.IPv4Mask.ToString();
                        break;
                    }
                }

                var broadcastAddress = new byte[4];
                var ipa = ipStr.Split('.');
                if (ipa is { Length: 4 })
                {
                    var masks = maskStr.Split('.');
                    for (var i = 0; i < 4; i++)
                    {
                        broadcastAddress[i] = (byte)(byte.Parse(ipa[i]) | ~byte.Parse(masks[i]));
                    }
                    addresses.Add($"{broadcastAddress[0]}.{broadcastAddress[1]}.{broadcastAddress[2]}.{broadcastAddress[3]}");
                }
            }

            return addresses;
        }
    }
}

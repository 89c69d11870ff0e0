/*
 * Listens for UDP packets on port 60501 on all interfaces and hands packets from the current
 * printer's address to that printer as "uicommand" socket commands.
 */
using BrivaVo.Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace BrivaVo.OfflineUtility.Models
{
    internal class UDPReceiver
    {
        private const ushort RECEIVE_PORT = 60501;

        public UDPReceiver()
        {
            // Starts the receive loop on the thread pool as soon as the receiver is constructed.
            var task = new Task(() => { ReceiveThead(); });
            task.Start();
        }

        private void ReceiveThead()
        {
            var endPoint = new IPEndPoint(IPAddress.Any, RECEIVE_PORT);
            var remortEndPoint = new IPEndPoint(IPAddress.Any, RECEIVE_PORT);

            var client = new UdpClient(endPoint);
            while (true)
            {
                // Blocks until a datagram arrives and overwrites remortEndPoint with the sender's
                // address.
                var buffer = client.Receive(ref remortEndPoint);

                var receiveIP = remortEndPoint.Address.ToString();
                var toIP = PrinterInstance.Printer?.GetPort().ToString();

                // Compares addresses as strings. With no printer, toIP is null and never matches,
                // so the packet is dropped.
                if(receiveIP == toIP)
                {
                    var socketCommand = new SocketCommand()
                    {
                        arrivalTime = DateTime.Now,
                        protcol = "uicommand",
                        data = buffer,
                    };

                    PrinterInstance.Printer?.ProcessSocketCommand(socketCommand);
                }
            }
        }
    }
}

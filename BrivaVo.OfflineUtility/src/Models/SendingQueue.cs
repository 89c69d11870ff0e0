/*
 * Decouples printer models from the network: models enqueue SocketCommands, and a background loop
 * started in the constructor sends them one at a time. For each command, the first sender whose
 * IsSupported accepts it does the send. The result then updates the current printer's connection
 * status. Senders pass replies back to the current printer and look up its address on each send.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using BrivaVo.Common;
using BrivaVo.OfflineUtility.Models.Sender;

namespace BrivaVo.OfflineUtility.Models
{
    internal class SendingQueue
    {
        /// <summary>
        /// Order matters: the first sender that supports a command is the only one used.
        /// </summary>
        private readonly List<ISender> senders;

        /// <summary>
        /// Concurrent because EnqueueFunction may be called from other threads while the send loop
        /// dequeues.
        /// </summary>
        private readonly ConcurrentQueue<SocketCommand> queue = new();

        public SendingQueue()
        {
            senders = new List<ISender>()
            {
                new SNMPSender(ProcessSocketCommand, GetIPAddressFunction),
                new UICommandSender(ProcessSocketCommand, GetIPAddressFunction),
                new RemoteCommandSender(ProcessSocketCommand, GetIPAddressFunction),
            };

            // The loop never ends, so each SendingQueue instance keeps one running for the life of
            // the process.
            _ = Task.Run(() => { SendThread(); });
        }

        /// <summary>
        /// With no printer or no address, senders receive a four-byte all-zero address.
        /// </summary>
        private IPAddress GetIPAddressFunction()
        {
            if( PrinterInstance.Printer?.GetPort() is IPAddress address )
            {
                return address;
            }
            return new IPAddress(new byte[4]);
        }

        /// <summary>
        /// Always returns true; the command is only queued here and sent later by the loop.
        /// </summary>
        public bool EnqueueFunction(SocketCommand command)
        {
            queue.Enqueue(command);
            return true;
        }

        private void ProcessSocketCommand(SocketCommand command)
        {
            PrinterInstance.Printer?.ProcessSocketCommand(command);
        }

        /// <summary>
        /// Polls every 10 ms while the queue is empty, then handles one command per pass.
        /// </summary>
        private async void SendThread()
        {
            while (true)
            {
                while( queue.IsEmpty )
                {
                    await Task.Delay(10).ConfigureAwait(true);
                }

                // Skips null commands and commands whose protcol is empty.
                if (!queue.TryDequeue( out var command ) 
                    || command == null 
                    || command.protcol == string.Empty )
                {
                    continue;
                }

                // A command that no sender supports is dropped without any status change.
                foreach (var sender in senders)
                {
                    if (sender == null || !sender.IsSupported(command))
                    {
                        continue;
                    }

                    var result = await sender.Send(command);

                    SetSendResult(result);

                    // Waits 50 ms after each send before the next command can go out.
                    await Task.Delay(50).ConfigureAwait(true);
                    break;
                }
            }
        }
        
        /// <summary>
        /// Changes status only for a printer that exists and is not Offline, and ignores
        /// COMMAND_ERROR. For example, NO_ERROR sets an Error printer back to Online, and any other
        /// result sets Online to Error.
        /// </summary>
        private static void SetSendResult(SendResult result)
        {
            if (PrinterInstance.Printer == null)
            {
                return;
            }

            if( PrinterInstance.Printer.ConnectionStatus == PrinterConnectStatusEnum.Offline )
            {
                return;
            }

            if( result == SendResult.COMMAND_ERROR )
            {
                return;
            }

            PrinterInstance.Printer.ConnectionStatus = 
                (result == SendResult.NO_ERROR) ? PrinterConnectStatusEnum.Online : PrinterConnectStatusEnum.Error;
        }

    }
}

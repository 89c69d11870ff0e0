/*
 * Forwards a raw byte command to the device over TCP and passes any data reply back through the
 * injected ProcessSocket callback. Send connects to the address from GetIPAddress on port 9500. It
 * prefixes the command with a length byte and the local IPv4 address, then reads until a chunk
 * ends in a zero byte. An "ACK" reply ends the call with no callback. A "NACK" reply resubmits the
 * command with bit 0x20 set and FF FF appended, and any other reply is passed on as "uicommand"
 * data. Exceptions inside Send are caught and returned as OFFLINE.
 */
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BrivaVo.OfflineUtility.Models.Sender
{
    /// <summary>
    /// ＵＩコマンド送信クラス
    /// </summary>
    internal class UICommandSender : ISender
    {
        /// <summary>ソケットコマンド処理を行う関数</summary>
        private readonly Action<SocketCommand> ProcessSocket;

        /// <summary>接続先IPアドレスを取得する関数</summary>
        private readonly Func<IPAddress> GetIPAddress;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="processSocketCommandFunction">ソケットコマンド処理を行う関数</param>
        /// <param name="ipAddressGetFunction">接続先IPアドレスを取得する関数</param>
        public UICommandSender(Action<SocketCommand> processSocketCommandFunction, Func<IPAddress> ipAddressGetFunction)
        {
            this.ProcessSocket = processSocketCommandFunction;
            this.GetIPAddress = ipAddressGetFunction;
        }

        /// <summary>
        /// 指定コマンドに対応しているかどうかを返す
        /// </summary>
        /// <param name="command">SocketCommand</param>
        /// <returns>true:指定されたコマンドに対応している/false:指定されたコマンドは非対応</returns>
        public bool IsSupported(SocketCommand command)
        {
            return object.Equals(command.protcol, "uicommand");
        }

        /// <summary>
        /// コマンドを送信する
        /// </summary>
        /// <param name="command">送信対象追コマンド</param>
        /// <returns>Task<SendResult>非同期処理結果</returns>
        public Task<SendResult> Send(SocketCommand command)
        {
            TcpClient? tcp = null;
            NetworkStream? ns = null;
            MemoryStream? ms = null;

            try
            {
                // BNコマンドバイト配列を取得
                var commandBytes = Array.Empty<byte>();
                // Only a raw byte array is accepted. Any other data is reported as OFFLINE without
                // a reply.
                if (command.data is byte[] bytes)
                {
                    commandBytes = bytes;
                }
                else
                {
                    return Task.FromResult(SendResult.OFFLINE);
                }

                tcp = new TcpClient();

                // 接続先アドレス設定
                IPAddress connectIp = this.GetIPAddress();

                // An all-zero address from the callback stops the call before any connection
                // attempt.
                if (connectIp.Equals(new IPAddress(new byte[] { 0, 0, 0, 0 })))
                {
                    return Task.FromResult(SendResult.OFFLINE);
                }

                IAsyncResult asyncResult = tcp.BeginConnect(connectIp, 9500, null, null);

                // 5秒タイムアウト
                bool isConnected = asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5));
                // If WaitOne returns false after 5 s, the throw below is caught by the generic
                // handler and reported as OFFLINE.
                if (!isConnected)
                {
                    throw new Exception("Failed to connect.");
                }
                // EndConnect rethrows a refused or failed connect as a SocketException.
                tcp.EndConnect(asyncResult);

                // 出力ストリームの取得
                ns = tcp.GetStream();
                // A blocking read or write that stalls for more than 1 s throws, which ends the
                // call as OFFLINE.
                ns.ReadTimeout = 1000;
                ns.WriteTimeout = 1000;

                // IPアドレスをbyte配列形式に変換
                IPAddress clientIP = new IPAddress(new byte[] { 0, 0, 0, 0 });
                // If the local endpoint is not an IPEndPoint, the address written into the frame
                // stays 0.0.0.0.
                if (tcp.Client.LocalEndPoint is IPEndPoint ipEndPoint)
                {
                    clientIP = ipEndPoint.Address;
                }

                // IPv6アドレスのままの場合IPv4アドレスに変換
                string[] ipAddrList = clientIP.MapToIPv4().ToString().Split('.');
                // MapToIPv4 always gives a dotted four-part string, so indexes 0 to 3 exist for
                // the four byte parses.
                byte[] ipAddrByte = new byte[] { byte.Parse(ipAddrList[0]), byte.Parse(ipAddrList[1]), byte.Parse(ipAddrList[2]), byte.Parse(ipAddrList[3]) };

                // パケット作る
                byte sendSize = (byte)(commandBytes.Length + ipAddrByte.Length);
                // The frame is the size byte, four address bytes, then the command, so its length
                // is sendSize + 1. Example: a 3-byte command gives sendSize 7 and an 8-byte frame.
                byte[] sendBytes = new byte[sendSize + 1];

                // 送信バイト配列の作成
                sendBytes[0] = sendSize;
                ipAddrByte.CopyTo(sendBytes, 1);
                commandBytes.CopyTo(sendBytes, 1 + ipAddrByte.Length);

                // コマンド送信
                ns.Write(sendBytes, 0, sendBytes.Length);

                // コマンド受信
                ms = new MemoryStream();
                var buffer = new byte[256];
                int blockSize = 0;
                // Reading goes on while more data is waiting or the latest chunk did not end in 0,
                // so a zero byte marks the end of a reply.
                do
                {
                    blockSize = ns.Read(buffer, 0, buffer.Length);
                    if (blockSize == 0)
                    {
                        break;
                    }

                    ms.Write(buffer, 0, blockSize);
                }
                while (ns.DataAvailable || buffer[blockSize - 1] != 0);

                var recvBytes = new byte[ms.Length];
                Array.Copy(ms.GetBuffer(), recvBytes, recvBytes.Length);
                var recvResult = Encoding.UTF8.GetString(recvBytes, 0, recvBytes.Length);
                recvResult = recvResult.TrimEnd('\0');

                // Everything is closed before the reply is examined, so the ACK, NACK and data
                // paths below do no further socket I/O.
                tcp.Close();
                ns.Close();
                ms.Close();

                // Replies are matched after the trailing zero bytes are trimmed.
                if (recvResult == "ACK")
                {
                    // ACK ends the call without calling ProcessSocket.
                    return Task.FromResult(SendResult.NO_ERROR);
                }
                else if (recvResult == "NACK")
                {
                    // ステータスを変更
                    commandBytes[0] |= 0x20;

                    // ステータスリクエストを生成
                    byte[] request = new byte[] { 0xFF, 0xFF };
                    // commandBytes is the same array as the incoming data, so the 0x20 bit is set
                    // there too. The changed bytes plus FF FF go back through ProcessSocket on the
                    // same command object.
                    command.data = commandBytes.Concat(request).ToArray();
                    command.arrivalTime = DateTimeOffset.Now;
                    this.ProcessSocket(command);
                    return Task.FromResult(SendResult.NO_ERROR);
                }

                // Drops the final byte, the zero terminator, from a data reply.
                byte[] data = new byte[recvBytes.Length - 1];
                // With an empty reply, the array size above is −1, which throws, and the generic
                // handler returns OFFLINE.
                Array.Copy(recvBytes, data, data.Length);

                var response = new SocketCommand
                {
                    protcol = "uicommand",
                    arrivalTime = DateTimeOffset.Now,
                    data = data
                };

                this.ProcessSocket(response);

                return Task.FromResult(SendResult.NO_ERROR);
            }
            catch (ArgumentNullException)
            {
                return Task.FromResult(SendResult.OFFLINE);
            }
            catch (SocketException)
            {
                // Each handler closes whatever was opened before the throw. The null checks cover
                // failures that happen before the client, stream or buffer exist.
                if (tcp is not null)
                {
                    tcp.Close();
                }

                if (ns is not null)
                {
                    ns.Close();
                }

                if (ms is not null)
                {
                    ms.Close();
                }

                return Task.FromResult(SendResult.OFFLINE);
            }
            catch (Exception)
            {
                if (tcp is not null)
                {
                    tcp.Close();
                }

                if (ns is not null)
                {
                    ns.Close();
                }

                if (ms is not null)
                {
                    ms.Close();
                }

                return Task.FromResult(SendResult.OFFLINE);
            }
        }
    }
}

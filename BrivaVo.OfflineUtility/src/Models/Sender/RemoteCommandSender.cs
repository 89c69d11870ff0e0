/*
 * Sends a "remote" SocketCommand to a device as a framed binary packet over TCP port 9500, and
 * reports the outcome through the injected callback as well as the returned SendResult. Send
 * parses the command's JObject into RemoteCommandData and validates it. It then connects with a
 * five-second limit and exchanges frames built by BuildCommand, read by ReadPacket and checked by
 * ParsePacket. SET/REQ and GET use different request sequences, and each resends while the device
 * answers "not ready". The outcome is passed to the callback as a "remote" SocketCommand carrying
 * a serialized RemoteCommandResponse, and the SendResult separates COMMAND_ERROR, OFFLINE and
 * NO_ERROR.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Net;
using System.Net.Sockets;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace BrivaVo.OfflineUtility.Models.Sender
{
    /// <summary>
    /// リモートコマンド送信クラス
    /// </summary>
    internal class RemoteCommandSender : ISender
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
        public RemoteCommandSender(Action<SocketCommand> processSocketCommandFunction, Func<IPAddress> ipAddressGetFunction)
        {
            // Both delegates are stored as given; GetIPAddress is called on each Send, so the
            // target address can change between calls.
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
            // Matching is an exact string comparison, so "Remote" or a null protocol returns
            // false.
            return object.Equals(command.protcol, "remote");
        }


        /// <summary>
        /// コマンドを送信する
        /// </summary>
        /// <param name="command">送信対象追コマンド</param>
        /// <returns>Task<SendResult>非同期処理結果</returns>
        public async Task<SendResult> Send(SocketCommand command)
        {
            // Declared outside the try so the catch blocks can close whatever was opened before a
            // failure.
            TcpClient? tcp = null;
            NetworkStream? ns = null;
            MemoryStream? ms = null;

            // Commandの記述規約に即してJObjectに変換したのちパース
            RemoteCommandData? request = command.data is JObject jObject ? JsonParser.ToObject<RemoteCommandData>(jObject) : null;
            // Null when data is not a JObject or cannot be read as RemoteCommandData; no request
            // fields are known here, so the error echoes Cmd 0 and an empty Type, and nothing
            // touches the network.
            if (request is null)
            {
                var errorResponse = new RemoteCommandResponse { Result = false, Cmd = 0, Type = "" };

                var errorCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = errorResponse.FromObject<JObject>()
                };

                this.ProcessSocket(errorCommand);

                return SendResult.COMMAND_ERROR;
            }


            // A Cmd of 0 is rejected, so 0 can never be sent as a command code; this check also
            // runs before any connection is made.
            if(string.IsNullOrEmpty(request.Type) || request.Cmd == 0)
            {
                var errorResponse = new RemoteCommandResponse { Result = false, Cmd = 0, Type = "" };

                var errorCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = errorResponse.FromObject<JObject>()
                };

                this.ProcessSocket(errorCommand);

                return SendResult.COMMAND_ERROR;
            }

            try
            {
                tcp = new TcpClient();

                // 接続先アドレス設定
                IPAddress connectIp = this.GetIPAddress();

                if (connectIp.Equals(new IPAddress(new byte[] { 0, 0, 0, 0 })))
                {
                    var errorResponse = new RemoteCommandResponse { Result = false, Cmd = request.Cmd, Type = request.Type };

                    var errorCommand = new SocketCommand
                    {
                        protcol = "remote",
                        arrivalTime = DateTimeOffset.Now,
                        data = errorResponse.FromObject<JObject>()
                    };

                    this.ProcessSocket(errorCommand);

                    return SendResult.COMMAND_ERROR;
                }

                // BeginConnect with a bounded WaitOne limits the connect wait to five seconds
                // instead of the socket's own connect timeout; the port is always 9500.
                IAsyncResult asyncResult = tcp.BeginConnect(connectIp, 9500, null, null);

                // 5秒タイムアウト
                bool isConnected = asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5));

                // The timeout is thrown as a plain Exception, so it lands in the last catch and is
                // reported as OFFLINE.
                if (!isConnected)
                {
                    throw new Exception("Failed to connect.");
                }

                // EndConnect raises any connection failure, such as a refused port, as a
                // SocketException, which the second catch reports as OFFLINE.
                tcp.EndConnect(asyncResult);

                // 出力ストリームの取得
                ns = tcp.GetStream();
                // With these one-second limits a stalled Read or Write throws IOException, which
                // the last catch turns into OFFLINE.
                ns.ReadTimeout = 1000;
                ns.WriteTimeout = 1000;

                // ドライバ応答コード
                var response = new RemoteCommandResponse();
                // Cmd and Type are echoed from the request; Result starts as true from the class
                // default, so a Type matching no case below is reported with Result true and an
                // empty Argument.
                response.Cmd = request.Cmd;
                response.Type = request.Type;

                // コマンド別処理
                switch (request.Type)
                {
                    case "SET":
                    case "REQ":
                        // Up to 10 attempts: a malformed reply or NAK fails at once, a "not ready"
                        // reply waits 100 ms and resends the same frame, and a ready reply copies
                        // its argument into the response. After 10 not-ready replies (about one
                        // second of waiting), Result stays false.
                        for (var repeat = 0; repeat < 10; repeat++)
                        {
                            // リクエスト処理
                            var commandBuffer = BuildCommand(0x00, request.Cmd, request.Argument);
                            // Type 0x00 sends the request's own Argument bytes unchanged.
                            ns.Write(commandBuffer, 0, commandBuffer.Length);
                            ms = ReadPacket(ns);
                            // GetBuffer returns the MemoryStream's backing array, which can be
                            // longer than the data written, so only Length bytes are copied.
                            var recvBuffer = new byte[ms.Length];
                            Array.Copy(ms.GetBuffer(), recvBuffer, recvBuffer.Length);
                            // The echoed command code is discarded; replies are matched only by
                            // order on the stream.
                            var parsed = ParsePacket(recvBuffer, out ushort _, out bool ack, out bool notready, out byte[] recvArgument);

                            if (!parsed || !ack)
                            {
                                response.Result = false;
                                // This break leaves only the retry loop; the break after the loop
                                // leaves the switch.
                                break;
                            }
                            else
                            {
                                if (notready)
                                {
                                    response.Result = false;
                                    await Task.Delay(100);
                                }
                                else
                                {
                                    response.Result = true;
                                    response.Argument = new byte[recvArgument.Length];
                                    Array.Copy(recvArgument, 0, response.Argument, 0, recvArgument.Length);
                                    break;
                                }
                            }
                        }
                        break;

                    case "GET":
                        // Preset to false so that any path below that does not reach a ready reply
                        // reports failure.
                        response.Result = false;
                        // ステータス、ファーム、モデルは特別制御
                        if (new ushort[] { 0x0001, 0x0002, 0x0003, 0x0005, 0x00ED, 0x00EE, 0x00EF }.Contains(request.Cmd))
                        {
                            byte datasize;
                            // The size byte comes from this table; 0x0003 has no case and falls to
                            // default, so it is requested with size 0. For example, Cmd 0x0002
                            // sends the argument {0x00, 0x04}.
                            switch (request.Cmd)
                            {
                                case 0x0001: // ステータス
                                    datasize = 8;
                                    break;
                                case 0x0002: // ファーム
                                    datasize = 4;
                                    break;
                                case 0x0005: // モデル
                                    datasize = 4;
                                    break;
                                case 0x00ED: // シリアル
                                    datasize = 1;
                                    break;
                                case 0x00EE: // 運用時間
                                    datasize = 2;
                                    break;
                                case 0x00EF: // トータル時間
                                    datasize = 4;
                                    break;
                                default:
                                    datasize = 0;
                                    break;
                            }

                            // Same retry pattern as SET/REQ, but failures leave Result at its
                            // preset false instead of setting it.
                            for (var repeat = 0; repeat < 10; repeat++)
                            {
                                // リクエスト処理
                                var argument = new byte[] { 0x00, datasize }; // 0固定 + 取得サイズ
                                var commandBuffer = BuildCommand(0x01, request.Cmd, argument);
                                ns.Write(commandBuffer, 0, commandBuffer.Length);
                                ms = ReadPacket(ns);
                                var recvBuffer = new byte[ms.Length];
                                Array.Copy(ms.GetBuffer(), recvBuffer, recvBuffer.Length);
                                var parsed = ParsePacket(recvBuffer, out ushort _, out bool ack, out bool notready, out byte[] recvArgument);

                                if (!parsed || !ack)
                                {
                                    break;
                                }
                                else
                                {
                                    if (notready)
                                    {
                                        await Task.Delay(100);
                                    }
                                    else
                                    {
                                        response.Result = true;
                                        response.Argument = new byte[recvArgument.Length];
                                        Array.Copy(recvArgument, 0, response.Argument, 0, recvArgument.Length);
                                        break;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Step one sends the command itself as type 0x00 with the request's
                            // Argument. The reply's argument is ignored, and transmit becomes true
                            // only on a ready ACK.
                            var transmit = false;
                            for (var repeat = 0; repeat < 10; repeat++)
                            {
                                // リクエスト処理
                                var commandBuffer = BuildCommand(0x00, request.Cmd, request.Argument);
                                ns.Write(commandBuffer, 0, commandBuffer.Length);
                                ms = ReadPacket(ns);
                                var recvBuffer = new byte[ms.Length];
                                Array.Copy(ms.GetBuffer(), recvBuffer, recvBuffer.Length);
                                var parsed = ParsePacket(recvBuffer, out ushort _, out bool ack, out bool notready, out byte[] _);

                                if (!parsed || !ack)
                                {
                                    response.Result = false;
                                    break;
                                }
                                else
                                {
                                    if (notready)
                                    {
                                        response.Result = false;
                                        await Task.Delay(100);
                                    }
                                    else
                                    {
                                        transmit = true;
                                        break;
                                    }
                                }
                            }

                            // Step two polls command 0x0001 with size 8 up to 100 times, 100 ms
                            // apart, which allows roughly ten seconds for the device to become
                            // ready.
                            if (transmit)
                            {
                                bool statusok = false;
                                bool stream = false;
                                byte datasize = 0;
                                for (var repeat = 0; repeat < 100; repeat++)
                                {
                                    // 送信準備OKまで待つ
                                    var commandBuffer = BuildCommand(0x01, 0x0001, new byte[] { 0x00, 0x08 });
                                    ns.Write(commandBuffer, 0, commandBuffer.Length);
                                    ms = ReadPacket(ns);
                                    var recvBuffer = new byte[ms.Length];
                                    Array.Copy(ms.GetBuffer(), recvBuffer, recvBuffer.Length);
                                    var parsed = ParsePacket(recvBuffer, out ushort _, out bool ack, out bool notready, out byte[] recvArgument);

                                    if (!parsed || !ack)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (notready)
                                        {
                                            await Task.Delay(100);
                                        }
                                        else
                                        {
                                            // A ready reply shorter than 8 bytes ends polling with
                                            // statusok false, so Result stays false and step three
                                            // is skipped.
                                            if (recvArgument.Length >= 0x08)
                                            {
                                                // IsLittle picks which end of the 8-byte status
                                                // holds the flag and size bytes. Little order tests
                                                // bit 0x20 of byte 4 and takes the size from byte 7;
                                                // big order swaps them. For example, little with
                                                // byte 4 = 0x00 and byte 7 = 0x10 gives datasize 16.
                                                if (request.IsLittle)
                                                {
                                                    if ((recvArgument[4] & 0x20) != 0)
                                                    {
                                                        stream = true;
                                                    }
                                                    else
                                                    {
                                                        datasize = recvArgument[7];
                                                    }
                                                }
                                                else
                                                {
                                                    if ((recvArgument[7] & 0x20) != 0)
                                                    {
                                                        stream = true;
                                                    }
                                                    else
                                                    {
                                                        datasize = recvArgument[4];
                                                    }
                                                }

                                                statusok = true;
                                            }
                                            break;
                                        }
                                    }
                                }

                                if (statusok)
                                {
                                    // When the flag bit is set, the data is pulled as a series of
                                    // frames, each requested with the fixed query below. Payloads
                                    // are appended until a frame whose size field is 2 or less
                                    // arrives.
                                    if (stream)
                                    {
                                        bool mibContinue = true;
                                        bool mibFin = false;
                                        // From here ms collects the concatenated payloads instead
                                        // of a single reply frame.
                                        ms = new MemoryStream();
                                        do
                                        {
                                            // クエリ送信
                                            var queryBuffer = new byte[] { 0x03, 0x00, 0x01, 0x01, 0xFA };
                                            // The five bytes add up to 0xFF (3 + 0 + 1 + 1 + 250 =
                                            // 255), the same checksum rule that BuildCommand
                                            // produces and ParsePacket checks.
                                            ns.Write(queryBuffer, 0, queryBuffer.Length);

                                            // 1tick分読み取り
                                            var packets = new MemoryStream();
                                            var buffer = new byte[256];
                                            var patchSum = 0;
                                            ushort mibSize = 0;
                                            do
                                            {
                                                // Reads arrive in chunks of at most 256 bytes, so
                                                // one frame can span several reads or share a read
                                                // with the next frame.
                                                var blockSize = ns.Read(buffer, 0, buffer.Length);
                                                if (blockSize == 0)
                                                {
                                                    break;
                                                }

                                                if (mibSize == 0)
                                                {
                                                    // The size is taken from bytes 1–2 (big-endian) of
                                                    // the first chunk only, and is 0 again for each new
                                                    // frame.
                                                    mibSize = (ushort)((buffer[1] << 8) | buffer[2]);
                                                }

                                                // The end frame is not added to packets. When it is
                                                // the first chunk, packetBytes is empty, and the
                                                // length check below then stops the outer loop while
                                                // mibFin stays true.
                                                if (mibSize <= 2)
                                                {
                                                    // パケット最終
                                                    mibFin = true;
                                                    mibContinue = false;
                                                    break;
                                                }

                                                patchSum += blockSize;
                                                packets.Write(buffer, 0, blockSize);
                                            } while (ns.DataAvailable || patchSum < mibSize + 4);

                                            var packetBytes = new byte[packets.Length];
                                            Array.Copy(packets.GetBuffer(), packetBytes, packetBytes.Length);

                                            // Any frame under 5 bytes stops the stream. That
                                            // includes the empty buffer left by the end frame.
                                            if (packetBytes.Length >= 0x05)
                                            {
                                                var sum = 0;
                                                foreach (var vs in packetBytes)
                                                {
                                                    sum += vs;
                                                }

                                                // A frame is accepted only if it starts with 0x03
                                                // and its byte sum is 0xFF in the low byte. The copy
                                                // starts after the four header bytes and takes size
                                                // − 1 bytes, which drops the final checksum. For
                                                // example, size 10 gives a 14-byte frame: bytes 4–12
                                                // are appended and byte 13 is the checksum.
                                                if (packetBytes[0] == 3 && (byte)sum == 0xFF)
                                                {
                                                    ms.Write(packetBytes, 4, mibSize - 1);
                                                }
                                                else
                                                {
                                                    // A bad frame ends the stream with mibFin still
                                                    // false, so everything gathered so far is discarded
                                                    // and Result is false.
                                                    mibContinue = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                mibContinue = false;
                                                break;
                                            }
                                        } while (mibContinue);

                                        // Success requires that the end frame was seen; the
                                        // response then carries every accepted payload in arrival
                                        // order.
                                        if (mibFin)
                                        {
                                            response.Result = true;
                                            response.Argument = new byte[ms.Length];
                                            Array.Copy(ms.GetBuffer(), response.Argument, response.Argument.Length);
                                        }
                                        else
                                        {
                                            response.Result = false;
                                        }
                                    }
                                    else
                                    {
                                        // Step three, when the flag bit is clear, reads command
                                        // 0x0003 with the size byte taken from the status, using
                                        // the same 10-attempt retry pattern.
                                        for (var repeat = 0; repeat < 10; repeat++)
                                        {
                                            // エリア特定
                                            var argument = new byte[] { 0x00, datasize }; // 0固定 + 取得サイズ
                                            var commandBuffer = BuildCommand(0x01, 0x0003, argument);
                                            ns.Write(commandBuffer, 0, commandBuffer.Length);
                                            ms = ReadPacket(ns);
                                            var recvBuffer = new byte[ms.Length];
                                            Array.Copy(ms.GetBuffer(), recvBuffer, recvBuffer.Length);
                                            var parsed = ParsePacket(recvBuffer, out ushort _, out bool ack, out bool notready, out byte[] recvArgument);

                                            if (!parsed || !ack)
                                            {
                                                // 応答が無い場合はループを抜ける
                                                break;
                                            }
                                            else
                                            {
                                                if (notready)
                                                {
                                                    await Task.Delay(100);
                                                }
                                                else
                                                {
                                                    response.Result = true;
                                                    response.Argument = new byte[recvArgument.Length];
                                                    Array.Copy(recvArgument, 0, response.Argument, 0, recvArgument.Length);
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        break;
                }

                // The connection and streams are closed before the callback runs, so the callback
                // never sees an open connection.
                tcp.Close();
                ns.Close();
                ms?.Close();

                var responseCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = response.FromObject<JObject>()
                };

                this.ProcessSocket(responseCommand);

                // NO_ERROR only means the exchange finished without an exception; whether the
                // device carried out the command is in response.Result.
                return SendResult.NO_ERROR;
            }
            catch (ArgumentNullException)
            {
                // An ArgumentNullException raised inside the try is reported exactly like a
                // network failure: OFFLINE, with the request's Cmd and Type.
                var errorResponse = new RemoteCommandResponse { Result = false, Cmd = request.Cmd, Type = request.Type };

                var errorCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = errorResponse.FromObject<JObject>()
                };

                this.ProcessSocket(errorCommand);

                return SendResult.OFFLINE;
            }
            catch (SocketException)
            {
                // Closes only the objects that were created before the socket failure; later ones
                // are still null.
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

                var errorResponse = new RemoteCommandResponse { Result = false, Cmd = request.Cmd, Type = request.Type };

                var errorCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = errorResponse.FromObject<JObject>()
                };

                this.ProcessSocket(errorCommand);

                return SendResult.OFFLINE;
            }
            catch (Exception)
            {
                // Covers the connect timeout, stream IOExceptions, and any other failure, such as
                // an Array.Copy range error from a short or inconsistent frame.
                tcp?.Close();
                ns?.Close();
                ms?.Close();

                var errorResponse = new RemoteCommandResponse { Result = false, Cmd = request.Cmd, Type = request.Type };

                var errorCommand = new SocketCommand
                {
                    protcol = "remote",
                    arrivalTime = DateTimeOffset.Now,
                    data = errorResponse.FromObject<JObject>()
                };

                this.ProcessSocket(errorCommand);

                return SendResult.OFFLINE;
            }
        }


        /// <summary>
        /// 送信パケットを生成する
        /// </summary>
        /// <param name="type">00(コマンド指示)または01(ステータス取得)</param>
        /// <param name="cmd">コマンドコード</param>
        /// <param name="argument">引数</param>
        /// <returns>送信パケット</returns>
        private static byte[] BuildCommand(byte type, ushort cmd, byte[] argument)
        {
            // Frame layout: 0x03, a big-endian size (= argument length + 4), 0x00, the big-endian
            // cmd, the type byte, the argument, then a checksum. The total length is size + 4. For
            // example, type 0x01, cmd 0x0001 and argument {0x00, 0x08} give size 6 and the 10-byte
            // frame 03 00 06 00 00 01 01 00 08 EC.
            var size = (ushort)(argument.Length + 4);
            var cmdByte = new byte[size + 4];
            cmdByte[0] = 0x03; // 先頭コード
            cmdByte[1] = (byte)((size & 0xFF00) >> 8);
            cmdByte[2] = (byte)(size & 0x00FF);
            cmdByte[3] = 0x00;
            cmdByte[4] = (byte)((cmd & 0xFF00) >> 8);
            cmdByte[5] = (byte)(cmd & 0x00FF);
            cmdByte[6] = type;
            // An empty argument skips the copy, giving the 8-byte minimum frame.
            if (argument.Length >= 1)
            {
                Array.Copy(argument, 0, cmdByte, 7, argument.Length);
            }

            var sum = (byte)0x00;
            // Sums every byte except the last slot; in the example above, 3 + 6 + 1 + 1 + 8 =
            // 0x13.
            for (var index = 0; index < size + 3; index++)
            {
                sum += cmdByte[index];
            }

            // The checksum is the bitwise NOT of that sum, so the whole frame sums to 0xFF (0x13 +
            // 0xEC = 0xFF), which is what ParsePacket tests.
            sum = (byte)~sum;
            cmdByte[size + 3] = sum;

            return cmdByte;
        }

        /// <summary>
        /// 受信パケットを解析する
        /// </summary>
        /// <param name="packet">受信パケットバイト配列</param>
        /// <param name="cmd">コマンドコード [out]</param>
        /// <param name="ack">true:受信確認OK/false:受信NG [out]</param>
        /// <param name="cmdlock">true:コマンド準備中/false:コマンド処理完了 [out]</param>
        /// <param name="argument">引数 [out]</param>
        /// <returns>true:成功/false:失敗</returns>
        private static bool ParsePacket(byte[] packet, out ushort cmd, out bool ack, out bool cmdlock, out byte[] argument)
        {
            // 8 bytes is the smallest frame BuildCommand can produce, one with no argument;
            // anything shorter is rejected with empty outputs.
            if (packet.Length < 0x08)
            {
                cmd = 0;
                ack = false;
                cmdlock = false;
                argument = Array.Empty<byte>();

                return false;
            }

            var size = (ushort)((packet[1] << 8) | packet[2]);
            // A size below 4 cannot cover the header fields counted in it, so the frame is
            // rejected.
            if (size < 0x04)
            {
                cmd = 0;
                ack = false;
                cmdlock = false;
                argument = Array.Empty<byte>();

                return false;
            }

            // Byte 3 must be 0x00 for an ACK, and byte 6 equal to 0x02 marks "not ready"; Send's
            // callers name this output notready.
            ack = packet[3] == 0x00;
            cmd = (ushort)((packet[4] << 8) | packet[5]);
            cmdlock = packet[6] == 0x02;

            // Takes size − 4 argument bytes from index 7. A packet shorter than its size field
            // claims makes Array.Copy throw, and the exception reaches Send's last catch.
            argument = new byte[size - 4];
            Array.Copy(packet, 7, argument, 0, size - 4);

            // Every byte in the packet is summed, including the checksum and any extra bytes read
            // with it. The outputs are already filled even when this returns false, but callers
            // treat false as failure.
            byte sum = 0;
            foreach (var b in packet)
            {
                sum += b;
            }

            return sum == 0xFF;
        }

        /// <summary>
        /// パケットを読み込む
        /// </summary>
        /// <param name="ns">NetworkStreamクラス</param>
        /// <returns>パケット</returns>
        private static MemoryStream ReadPacket(NetworkStream ns)
        {
            // Reads chunks until no data is waiting and at least size + 4 bytes have arrived. The
            // result can therefore hold more than one frame, and Read returning 0 on a closed
            // connection returns whatever was collected.
            var ms = new MemoryStream();
            var buffer = new byte[256];
            var patchSize = 0;
            ushort packetSize = 0;
            do
            {
                // 1tick分読み取り
                var blockSize = ns.Read(buffer, 0, buffer.Length);
                if (blockSize == 0)
                {
                    break;
                }

                ms.Write(buffer, 0, blockSize);

                if (packetSize == 0)
                {
                    // The size field is read from bytes 1–2 of the first chunk read.
                    packetSize = (ushort)((buffer[1] << 8) | buffer[2]);
                }

                patchSize += blockSize;
            } while (ns.DataAvailable || patchSize < packetSize + 4);

            return ms;
        }

        /// <summary>
        /// Shape of the incoming command data: "cmd", "isLittle" (true when absent), "type" and
        /// "argument". Send requires a non-empty type and a non-zero cmd.
        /// </summary>
        private class RemoteCommandData
        {
            /// <summary>コマンド</summary>
            [JsonProperty("cmd")]
            public ushort Cmd { get; set; }

            /// <summary>イズリトル</summary>
            [JsonProperty("isLittle")]
            public bool IsLittle { get; set; } = true;

            /// <summary>コマンド種</summary>
            [JsonProperty("type")]
            public string Type { get; set; } = string.Empty;

            /// <summary>引数</summary>
            [JsonProperty("argument")]
            public byte[] Argument { get; set; } = Array.Empty<byte>();
        }

        /// <summary>
        /// Shape of the data passed back to the callback. Result defaults to true, so any path that
        /// does not set it reports success.
        /// </summary>
        private class RemoteCommandResponse
        {
            /// <summary>コマンド</summary>
            [JsonProperty("cmd")]
            public ushort Cmd { get; set; }

            /// <summary>結果</summary>
            [JsonProperty("result")]
            public bool Result { get; set; } = true;

            /// <summary>コマンド種</summary>
            [JsonProperty("type")]
            public string Type { get; set; } = string.Empty;

            /// <summary>引数</summary>
            [JsonProperty("argument")]
            public byte[] Argument { get; set; } = Array.Empty<byte>();
        }
    }
}

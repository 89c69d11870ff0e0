using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using BrivaVo.OfflineUtility.Models.Constants;
using System.Net;
using System.Text;

namespace BrivaVo.OfflineUtility.Models.Sender
{
    /// <summary>
    /// SNMP送信クラス
    /// </summary>
    internal class SNMPSender : ISender
    {
        /// <summary>ソケットコマンド処理を行う関数</summary>
        private readonly Action<SocketCommand> _processSocketCommandFunction;

        /// <summary>接続先IPアドレスを取得する関数</summary>
        private readonly Func<IPAddress> _ipAddressGetFunction;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="processSocketCommandFunction">ソケットコマンド処理を行う関数</param>
        /// <param name="ipAddressGetFunction">接続先IPアドレスを取得する関数</param>
        public SNMPSender(Action<SocketCommand> processSocketCommandFunction, Func<IPAddress> ipAddressGetFunction)
        {
            this._processSocketCommandFunction = processSocketCommandFunction;
            this._ipAddressGetFunction = ipAddressGetFunction;
        }


        /// <summary>
        /// 指定コマンドに対応しているかどうかを返す
        /// </summary>
        /// <param name="command">SocketCommand</param>
        /// <returns>true:指定されたコマンドに対応している/false:指定されたコマンドは非対応</returns>
        public bool IsSupported(SocketCommand command)
        {
            // Exact, case-sensitive match on the protocol name.
            return command.protcol == "snmp";
        }

        /// <summary>
        /// コマンドを送信する
        /// </summary>
        /// <param name="command">送信対象追コマンド</param>
        /// <returns>Task<SendResult>非同期処理結果</returns>
        public Task<SendResult> Send(SocketCommand command)
        {
            IPAddress ipAddress = _ipAddressGetFunction();
            if (ipAddress.Equals(new IPAddress(new byte[] { 0, 0, 0, 0 })))
            {
                return Task.FromResult(SendResult.OFFLINE);
            }

            // mibを使用するのはStatusOfflineの一つのみのため、そのまま処理する。
            if (command.data is JObject jObject && jObject.ContainsKey("mib"))
            {
                // communityとmibを取得
                var community = String.Empty;
                if (jObject.ContainsKey("community"))
                {
                    // A missing community, or a value that converts to null, becomes an empty
                    // string.
                    community = JsonParser.ToObject<string>(jObject["community"]) ?? String.Empty;
                }
                var sendMibAddress = JsonParser.ToObject<string>(jObject["mib"]) ?? String.Empty;

                // mibの送信とレスポンスの受信処理
                var ipAddressList = new List<KeyValuePair<IPAddress, byte[]>>();
                int retryCount = 3;
                bool isSuccess = false;
                int resByteCount = 0;
                // Pre-decrement means a count of 3 gives two attempts: 3→2 runs, 2→1 runs, 1→0
                // stops.
                while ((retryCount = retryCount - 1) > 0)
                {
                    resByteCount = SNMPProtocol.Get(ipAddressList, ipAddress, "get", sendMibAddress, false, 2000, 2000, community);

                    // -1 counts as failure; any other value is kept as the received byte count for
                    // GetMibData.
                    if (resByteCount != -1)
                    {
                        isSuccess = true;
                        break;
                    }
                }

                // レスポンス受信に失敗した場合
                if (!isSuccess)
                {
                    // On failure the callback still runs, with a command carrying only the
                    // protocol and no data.
                    this._processSocketCommandFunction(new SocketCommand() { protcol = command.protcol });
                    return Task.FromResult(SendResult.NO_RESPONSE);
                }

                // レスポンスを受信
                // ipAddressListのキーに送信先のipAddressが存在するか検索
                if (ipAddressList.Any(kvp => kvp.Key == ipAddress))
                {
                    // レスポンスを取得
                    var recvBytes = new byte[1024];
                    // The 1024-byte array is replaced through ref by GetMibData's slice, so its
                    // initial size does not limit the result.
                    GetMibData(ref recvBytes
                        , ipAddressList.Find(kvp => kvp.Key == ipAddress).Value
                        , resByteCount);

                    // レスポンスデータをstr形式に変換
                    var resStr = Encoding.UTF8.GetString(recvBytes);

                    // 引数のデータに戻り値を当て込む
                    this._processSocketCommandFunction(new SocketCommand() { protcol = command.protcol, data = resStr });
                    return Task.FromResult(SendResult.NO_ERROR);
                }
                else
                {
                    // No entry for the target address gives the same empty callback and
                    // NO_RESPONSE as a failed get.
                    this._processSocketCommandFunction(new SocketCommand() { protcol = command.protcol });
                    return Task.FromResult(SendResult.NO_RESPONSE);
                }
            }

            // Data that is not a JObject, or that has no "mib" key, returns NO_RESPONSE without
            // calling the callback.
            return Task.FromResult(SendResult.NO_RESPONSE);
        }

        /// <summary>
        /// 受信データからMIB値を抽出する
        /// </summary>
        /// <param name="mibBytes">MIB溜め込む配列</param>
        /// <param name="recvBytes">受信したbyte配列</param>
        /// <param name="recvByteNum">受信したbyte数</param>
        private void GetMibData(ref byte[] mibBytes, byte[] recvBytes, int recvByteNum)
        {
            // communityの氏名の配列値取得
            int tmp;
            // Walks the response by reading one length byte every two positions (1, 3, 5, …). Each
            // length read is added to a running offset, so every later index shifts by all earlier
            // lengths.
            int tmp_nameSize = Convert.ToInt16(recvBytes[1]);
            // A length byte above 0x80 adds only its value minus 0x80; for example, 0x82 adds 2,
            // and 0x80 or below adds 0.
            int nameSize = (0x80 < tmp_nameSize) ? (tmp_nameSize - 0x80) : (0);

            // Version氏名の配列値取得
            int versionSize = Convert.ToInt16(recvBytes[(3 + nameSize)]);
            int versionByteCountY = (nameSize + versionSize);

            // communityの変数
            int communityHeaderSize = Convert.ToInt16(recvBytes[(5 + versionByteCountY)]);
            int communityByteCountX = versionByteCountY + communityHeaderSize;

            // community氏名(NETSNMPから送信された文字列)の配列値取得
            tmp_nameSize = Convert.ToInt16(recvBytes[(7 + communityByteCountX)]);
            tmp = ((0x80 < tmp_nameSize) ? (tmp_nameSize - 0x80) : (0));
            communityByteCountX += tmp;

            // MIB番号取得
            int mibNumSize = Convert.ToInt16(recvBytes[(9 + communityByteCountX)]);
            // From here the running offset grows by each field's full length byte, moving the
            // later fixed offsets past those fields.
            communityByteCountX += mibNumSize;

            // データヘッダサイズ、バイト数取得
            int dataHeaderSize = Convert.ToInt16(recvBytes[(11 + communityByteCountX)]);
            communityByteCountX += dataHeaderSize;

            // データタイプ、バイト数取得
            int dataTypeSize = Convert.ToInt16(recvBytes[(13 + communityByteCountX)]);
            communityByteCountX += dataTypeSize;

            // MIB値のサイズ取得
            tmp_nameSize = Convert.ToInt16(recvBytes[(15 + communityByteCountX)]);
            tmp = ((0x80 < tmp_nameSize) ? (tmp_nameSize - 0x80) : (0));
            communityByteCountX += tmp;

            // アクセスデータタイプ
            tmp_nameSize = Convert.ToInt16(recvBytes[(17 + communityByteCountX)]);
            tmp = ((0x80 < tmp_nameSize) ? (tmp_nameSize - 0x80) : (0));
            communityByteCountX += tmp;

            //Enterprises取得
            byte enterpriseSize = recvBytes[(19 + communityByteCountX)];
            // This byte is added unchanged, without the 0x80 adjustment used for the other marked
            // fields.
            communityByteCountX += enterpriseSize;

            // プライベートenterprises取得
            tmp_nameSize = Convert.ToInt16(recvBytes[(21 + communityByteCountX)]);
            tmp = ((0x80 < tmp_nameSize) ? (tmp_nameSize - 0x80) : (0));
            communityByteCountX += tmp;

            // 上記ヘッダ 合計Nバイト
            int mibValHeaderSize = 2 + 20 + communityByteCountX;

            // MIB値バイト数(受信バイト数Nから Nを含む以外に　"10000001"_を含む[1byte]、"データタイプ"_を含む[1byte])
            int mibValSize = recvByteNum - (mibValHeaderSize - 2);

            // The slice runs from the header end to mibValHeaderSize + mibValSize, which
            // simplifies to recvByteNum + 2 whatever the header size. An end past the array's
            // length throws out of Send, which has no try block.
            mibBytes = (recvBytes[new Range(mibValHeaderSize, mibValHeaderSize + mibValSize)]);
        }

    }
}

/*
 * Builds an SNMPv1 GetRequest or GetNextRequest for one dotted OID as BER-encoded bytes, sends it
 * over UDP to port 161 and collects the raw replies. Get first calls MakeSnmpSendPacket to fill a
 * 1024-byte buffer in place. It then either sends to one address and waits for a single reply, or
 * broadcasts and gathers replies until a receive times out or the receive timeout has elapsed.
 * Replies are appended to the caller's list as undecoded buffers paired with an address, so
 * parsing is left to the caller. The remaining members are byte constants for ASN.1 tags, PDU
 * types, versions and error-status values.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BrivaVo.OfflineUtility.Models.Constants;

/// <summary>
/// SNMPプロトコル
/// </summary>
internal static class SNMPProtocol
{
    // MIB名上限
    /// <summary>MIB名の上限</summary>
    public static readonly byte MAXOID_LEN = 128;

    // ASN.1識別子
    /// <summary>ASN INTEGER</summary>
    public static readonly byte ASN_INTEGER = 0x02;
    /// <summary>ASN OCTET STRING</summary>
    public static readonly byte ASN_OCTET_STR = 0x04;
    /// <summary>ASN NULL</summary>
    public static readonly byte ASN_NULL = 0x05;
    /// <summary>ASN OBJECT IDENTIFIER</summary>
    public static readonly byte ASN_OBJECT_ID = 0x06;
    /// <summary>ASN SEQUENCE</summary>
    public static readonly byte ASN_SEQUENCE = 0x10;
    /// <summary>ASN CONSTRUCTIVE</summary>
    public static readonly byte ASN_CONSTRUCTOR = 0x20;
    /// <summary>ASN CONTEXT</summary>
    public static readonly byte ASN_CONTEXT = 0x80;
    /// <summary>ASN long length</summary>
    public static readonly byte ASN_LONG_LEN = 0x80;

    // SNMPポート番号
    /// <summary>SNMP ポート番号</summary>
    public static readonly byte SNMP_PORT = 161;

    /// <summary>SNMP 最大サイズ</summary>
    public static readonly short SNMP_MAX_LEN = 1500;

    // SNMPバージョン
    /// <summary>SNMPバージョン1.0</summary>
    public static readonly byte SNMP_VERSION_1 = 0x00;
    /// <summary>SNMPバージョン2.0</summary>
    public static readonly byte SNMP_VERSION_2 = 0x01;
    /// <summary>SNMPバージョン3.0</summary>
    public static readonly byte SNMP_VERSION_3 = 0x03;

    // SNMPメッセージ
    /// <summary>SNMPメッセージ：GET</summary>
    public static readonly byte SNMP_MSG_GET = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 0);
    /// <summary>SNMPメッセージ：GETNEXT</summary>
    public static readonly byte SNMP_MSG_GETNEXT = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 1);
    /// <summary>SNMPメッセージ：GETRESPONSE</summary>
    public static readonly byte SNMP_MSG_GETRESPONSE = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 2);
    /// <summary>SNMPメッセージ：SET</summary>
    public static readonly byte SNMP_MSG_SET = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 3);
    /// <summary>SNMPメッセージ：GETBULK</summary>
    public static readonly byte SNMP_MSG_GETBULK = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 5);
    /// <summary>SNMPメッセージ：INFORMREQUEST</summary>
    public static readonly byte SNMP_MSG_INFORMREQUEST = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 6);
    /// <summary>SNMPメッセージ：SNMPV2_TRAP</summary>
    public static readonly byte SNMP_MSG_SNMPV2_TRAP = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 7);
    /// <summary>SNMPメッセージ：REPORT</summary>
    public static readonly byte SNMP_MSG_REPORT = Convert.ToByte(ASN_CONTEXT | ASN_CONSTRUCTOR | 8);

    /// <summary>既定のコミュニティ名</summary>
    public static readonly string DEFAULT_COMMUNITY = "public";

    // SNMPエラーステータス値
    /// <summary>エラーなし</summary>
    public static readonly byte SNMP_ERR_NOERROR = 0;
    /// <summary>返答データが大きすぎる</summary>
    public static readonly byte SNMP_ERR_TOOBIG = 1;
    /// <summary>MIB名のOIDが存在しない</summary>
    public static readonly byte SNMP_ERR_NOSUCHNAME = 2;
    /// <summary>不正な値</summary>
    public static readonly byte SNMP_ERR_BADVALUE = 3;
    /// <summary>読み取り専用</summary>
    public static readonly byte SNMP_ERR_READONLY = 4;
    /// <summary>その他エラー</summary>
    public static readonly byte SNMP_ERR_GENERR = 5;
    /// <summary>エラー値上限</summary>
    public static readonly byte MAX_SNMP_ERR = 5;

    #region SNMPメソッド

    /// <summary>
    /// SNMPデータ取得メソッド
    /// </summary>
    /// <param name="response">取得レスポンスデータ</param>
    /// <param name="ipaddress">取得先IPアドレス</param>
    /// <param name="request">取得要求（next/get）</param>
    /// <param name="mibstring">取得要求MIB値（文字列変換済み値）</param>
    /// <param name="isBroadcast">true：ブロードキャストを許可する。</param>
    /// <param name="sendtimeout">送信タイムアウト（デフォルト値：2000）</param>
    /// <param name="recvtimeout">受信タイムアウト（デフォルト値：2000）</param>
    /// <param name="community">接続コミュニティ名（デフォルト値：「public」）</param>
    public static int Get(List<KeyValuePair<IPAddress, byte[]>> response, IPAddress ipaddress, string request, string mibstring, bool isBroadcast = false, int sendtimeout = 2000, int recvtimeout = 2000, string community = "")
    {
        byte[] SendPacket = new byte[1024];
        // Only the empty string is swapped for the default community name; any other value,
        // including one the caller typed, is sent as is.
        if (community == "")
        {
            community = DEFAULT_COMMUNITY;
        }

        // SendLength is the full encoded message length, so only that prefix of the 1024-byte
        // buffer is sent.
        int SendLength = MakeSnmpSendPacket(SendPacket, request, mibstring, community);
        using Socket snmpsock = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        // Both timeouts are in milliseconds; when ReceiveFrom times out it throws SocketException,
        // which is how both branches detect that no further reply came.
        snmpsock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, sendtimeout);
        snmpsock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, recvtimeout);

        if (isBroadcast)
        {
            IPEndPoint EP = new(ipaddress, SNMP_PORT);
            // Sending to a broadcast address needs this option set before SendTo, otherwise the
            // send raises SocketException.
            snmpsock.EnableBroadcast = true;
            try
            {
                snmpsock.SendTo(SendPacket, SendLength, SocketFlags.None, EP);
            }
            catch (SocketException)
            {
                SendPacket[0] = 0xFF;
                // A failed send returns -1 without adding anything to the response list.
                return -1;
            }

            // The elapsed time is compared only after a reply arrives, so a quiet network ends the
            // loop through the receive timeout instead.
            Stopwatch stopwatch = new();
            stopwatch.Start();
            while (true)
            {
                try
                {
                    EndPoint REP = EP;
                    // A fresh buffer per reply keeps earlier list entries intact; each stored
                    // array is the whole 1024 bytes, not trimmed to the received size.
                    byte[] RecvPacket2 = new byte[1024];
                    _ = snmpsock.ReceiveFrom(RecvPacket2, ref REP);
                    // REP now holds the responder's endpoint, so each reply is recorded under the
                    // address that actually answered.
                    EP = (IPEndPoint)REP;
                    response.Add(new KeyValuePair<IPAddress, byte[]>(EP.Address, RecvPacket2));

                    // 0.5～3秒あることがわかったので、ブロードキャストに関してはこれで。
                    if (recvtimeout < stopwatch.ElapsedMilliseconds)
                    {
                        stopwatch.Stop();
                        break;
                    }
                }
                catch (SocketException)
                {
                    stopwatch.Stop();
                    break;
                }
            }
            // Returns the list's total count, which includes any entries the caller placed in it
            // before the call.
            return response.Count;
        }
        else
        {
            IPEndPoint EP = new(ipaddress, SNMP_PORT);
            EndPoint REP = EP;

            try
            {
                snmpsock.SendTo(SendPacket, SendLength, SocketFlags.None, EP);
            }
            catch (SocketException)
            {
                SendPacket[0] = 0xFF;
                return -1;
            }
            try
            {
                byte[] RecvPacket2 = new byte[1024];
                var sz_bytes = snmpsock.ReceiveFrom(RecvPacket2, ref REP);
                // Unlike the broadcast branch, the entry is keyed by the target address rather
                // than REP, and the return value is the received byte count.
                response.Add(new KeyValuePair<IPAddress, byte[]>(ipaddress, RecvPacket2));
                return sz_bytes;
            }
            catch (SocketException)
            {
                SendPacket[0] = 0xFF;
                return -1;
            }
        }
    }

    /// <summary>
    /// SNMPデータ要求の詳細送信文字列生成メソッド
    /// </summary>
    /// <param name="packet">送信メッセージ配列</param>
    /// <param name="request">送信要求（next/get）</param>
    /// <param name="mibstring">送信要求MIB値（文字列変換済み値）</param>
    /// <param name="community">コミュニティ名</param>
    /// <returns>送信メッセージのバイト数</returns>
    private static int MakeSnmpSendPacket(byte[] packet, string request, string mibstring, string community)
    {
        byte[] OID = new byte[1024];

        string[] work = mibstring.Split('.');
        int mib_len = work.Length;

        // OID値の生成
        int z = 0;
        int ival;
        // MIB_Length fixes the loop count because mib_len itself grows by one for every
        // continuation byte added below.
        int MIB_Length = mib_len;
        int j = 0;
        int cnt = 0;
        for (; j < MIB_Length; j++)
        {
            // Each arc is parsed as a 16-bit integer, so a non-numeric arc or one above 32767
            // throws here.
            ival = Convert.ToInt16(work[j]);
            // The first two arcs share one byte as first*40+second, e.g. 1.3 becomes 43; z only
            // advances after the second arc is added.
            if (j == 0)
            {   // 第1フィールドは40倍
                OID[z] = Convert.ToByte(ival);
                OID[z] *= 40;
            }
            else if (j == 1)
            {   // 第2フィールドは1OCTET
                OID[z++] += Convert.ToByte(ival);
            }
            else
            {
                // 第3フィールド移行は7桁単位で再格納
                byte[] _byte = new byte[8];
                int k = 0;
                do
                {   // 大きい数字の場合は複数バイトで表す。最上位ビットが１で後続のバイトと結合させる。
                    // Base-128 digits are collected least significant first, e.g. 311 gives 55
                    // then 2, and are written back in reverse as 0x82 0x37.
                    _byte[k++] = Convert.ToByte(ival % 128);
                    ival /= 128;
                } while (ival > 0);
                for (int n = k - 1; n >= 0; n--)
                {
                    OID[z] = _byte[n];
                    if (n != 0)
                    {
                        OID[z] |= 0x80;
                        // Counting each extra byte keeps mib_len - 1 equal to the encoded OID
                        // length: 1.3.6.1.2.1.1.1.0 has nine arcs and yields eight bytes.
                        mib_len++;
                    }
                    z++;
                }
            }
        }
        // コミュニティ長
        cnt = community.Length;

        // 全体の長さ
        int len = 29 + cnt + mib_len - 1;

        // 最初のオクテットは常に一定
        int index = 0;

        // len counts every byte written below: 29 fixed bytes of tags, lengths, version, request
        // id, error fields and NULL, plus the community and the mib_len - 1 OID bytes; for
        // "public" and 1.3.6.1.2.1.1.1.0 that is 29+6+8 = 43. The next byte, len - 2, covers
        // everything after the outer tag and length, and since each length is one byte
        // Convert.ToByte throws OverflowException once a length exceeds 255.
        packet[index++] = (byte)(ASN_SEQUENCE | ASN_CONSTRUCTOR);
        //２バイト目は残りのバイト数
        packet[index++] = Convert.ToByte(len - 2);
        packet[index++] = ASN_INTEGER;  //整数
        packet[index++] = 1;            //１バイト長
                                        // ３バイト目はv1であるため0
        packet[index++] = SNMP_VERSION_1;   //常に0

        packet[index++] = ASN_OCTET_STR;//文字列
        packet[index++] = Convert.ToByte(cnt);  //文字長

        // ASCII encodes one byte per character here, so cnt, taken from community.Length, matches
        // the bytes copied.
        byte[] bytevalue = Encoding.ASCII.GetBytes(community);

        for (int i = 0; i < bytevalue.Length; i++)
        {
            packet[index++] = bytevalue[i];
        }

        // Only the exact lowercase "get" yields a GetRequest; any other value yields a
        // GetNextRequest.
        if (request == "get")
        {
            packet[index++] = SNMP_MSG_GET; //GET-REQUEST
        }
        else
        {
            packet[index++] = SNMP_MSG_GETNEXT; // GET-NEXT-REQUEST
        }

        // PDU length: the 6-byte request id, two 3-byte error fields, two 2-byte sequence headers,
        // the 2-byte OID header and the 2-byte NULL make 20, plus the OID bytes.
        packet[index++] = Convert.ToByte(20 + mib_len - 1); //GET-REQUESTのサイズ

        if (ASN_INTEGER == Convert.ToByte(ASN_INTEGER))
        {       //整数
            packet[index++] = Convert.ToByte(ASN_INTEGER);
            packet[index++] = Convert.ToByte(4);
            // The request id is the process id written big-endian as a four-byte INTEGER, so every
            // request from this process carries the same id.
            uint dw = (uint)Environment.ProcessId;
            packet[index++] = Convert.ToByte(dw >> 24 & 0xFF);
            packet[index++] = Convert.ToByte(dw >> 16 & 0xFF);
            packet[index++] = Convert.ToByte(dw >> 8 & 0xFF);
            packet[index++] = Convert.ToByte(dw & 0xFF);
        }
        if (ASN_INTEGER == Convert.ToByte(ASN_INTEGER))
        {       //整数
            packet[index++] = Convert.ToByte(ASN_INTEGER);
            packet[index++] = Convert.ToByte(1);
            // Error-status and the following error-index are both sent as one-byte zeros, as a
            // request carries no error.
            packet[index++] = Convert.ToByte(SNMP_ERR_NOERROR);
        }
        if (ASN_INTEGER == Convert.ToByte(ASN_INTEGER))
        {       //整数
            packet[index++] = Convert.ToByte(ASN_INTEGER);
            packet[index++] = Convert.ToByte(1);
            packet[index++] = Convert.ToByte(0);
        }
        packet[index++] = Convert.ToByte(ASN_SEQUENCE | ASN_CONSTRUCTOR);
        // Variable-binding list length; the single binding inside it is two bytes shorter because
        // it excludes the list's own tag and length.
        packet[index++] = Convert.ToByte(6 + mib_len - 1);
        packet[index++] = Convert.ToByte(ASN_SEQUENCE | ASN_CONSTRUCTOR);
        packet[index++] = Convert.ToByte(6 + mib_len - 1 - 2);
        packet[index++] = ASN_OBJECT_ID;        //オブジェクト識別子
        packet[index++] = Convert.ToByte(mib_len - 1);

        for (int i = 0; i < mib_len - 1; i++)
        {
            packet[index++] = Convert.ToByte(OID[i]);
        }
        // The bound value is an ASN.1 NULL with zero length, since a Get or GetNext carries no
        // value; after it index equals len.
        packet[index++] = Convert.ToByte(ASN_NULL);
        packet[index++] = Convert.ToByte(0);
        return len;
    }

    #endregion
}

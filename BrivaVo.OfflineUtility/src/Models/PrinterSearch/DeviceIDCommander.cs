/*
 * Queries one printer by SNMP for a single value, steps through the length bytes at the front of
 * the reply to find where the value text starts, and turns that text into an RDGdeviceIDValue. The
 * text is split on ';' and the pieces are handed to RDGdeviceIDValue.Packet2deviceIDValue. Every
 * byte is read through TryReadByte, so a short or malformed reply gives null instead of an
 * exception.
 */
using BrivaVo.OfflineUtility.Models.Constants;
using System.Net;
using System.Text;

namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
    /// <summary>
    /// Deviceを取得するクラス  裏でSNMPやTCP通信などを実行して機器情報を取得します
    /// NCP.cs、SNMPProtocol.cs、printerpacketanalysis.cs、deviceIDCommander.cs、RDGdeviceIDValue.csを参照し移植
    /// </summary>
    internal static class DeviceIDCommander
    {
        /// <summary>
        /// SNMPにてフレンドリ名を取得する
        /// </summary>
        /// <param name="ipAddress">IPAddress</param>
        /// <returns>プリンタ情報</returns>
        public static RDGdeviceIDValue? GetValue(IPAddress ipAddress)
        {
            List<KeyValuePair<IPAddress, byte[]>> ipList = new List<KeyValuePair<IPAddress, byte[]>> { };
            // A return of -1 means failure; any other return is used below when computing
            // value_len.
            var err = SNMPProtocol.Get(ipList, ipAddress, "get", "1.3.6.1.4.1.25816.3.2.1.1", false, 2000, 2000, "");
            if (err == -1)
            {
                return null;
            }
            if (ipList.Count == 0 || ipList[0].Value == null)
            {
                return null;
            }
            var recv_packets = ipList[0].Value;

            //index
            if (!TryReadByte(recv_packets, 1, out int index)) { return null; }
            // A byte above 128 is reduced by 128 and kept as an extra skip, while 128 or less adds
            // nothing; e.g. 0x82 (130) moves every later position on by 2.
            index = (index > 128) ? index - 128 : 0;
            //ポインター算出開始
            if (!TryReadByte(recv_packets, 3 + index, out int address)) { return null; }
            // p accumulates the skips, and each next field sits two bytes further on (5, 7, 9 …)
            // plus p, so every byte read shifts all later positions.
            int p = index + address;
            if (!TryReadByte(recv_packets, 5 + p, out int info)) { return null; }
            p = p + info;
            if (!TryReadByte(recv_packets, 7 + p, out index)) { return null; }
            index = (index > 128) ? index - 128 : 0;
            p = p + index;
            if (!TryReadByte(recv_packets, 9 + p, out int mfg)) { return null; }
            p = p + mfg;
            if (!TryReadByte(recv_packets, 11 + p, out int mdl)) { return null; }
            p = p + mdl;
            if (!TryReadByte(recv_packets, 13 + p, out int class_)) { return null; }
            p = p + class_;
            if (!TryReadByte(recv_packets, 15 + p, out index)) { return null; }
            index = (index > 128) ? index - 128 : 0;
            p = p + index;
            if (!TryReadByte(recv_packets, 17 + p, out index)) { return null; }
            index = (index > 128) ? index - 128 : 0;
            p = p + index;
            if (!TryReadByte(recv_packets, 19 + p, out int cmd)) { return null; }
            p = p + cmd;
            if (!TryReadByte(recv_packets, 21 + p, out index)) { return null; }
            index = (index > 128) ? index - 128 : 0;
            p = p + index;
            // Example: with p ending at 30, the text starts at 52, and with err 100, value_len is
            // 100 - (52 - 2) = 50.
            int value_position = 22 + p; //p+22;
            int value_len = err - (value_position - 2);
            // Rejects a negative length or a range that runs past the buffer before the ASCII
            // decode.
            if (value_len < 0 || value_position > recv_packets.Length || value_len > recv_packets.Length - value_position)
            {
                return null;
            }
            var recvData = System.Text.Encoding.ASCII.GetString(recv_packets, value_position, value_len);
            var recvPackets = recvData.Split(';');

            RDGdeviceIDValue rdgDeviceIDValue = new RDGdeviceIDValue();
            rdgDeviceIDValue.Packet2deviceIDValue(recvPackets);
            return rdgDeviceIDValue;
        }

        /// <summary>
        /// Returns false for any position outside the array, leaving value at 0.
        /// </summary>
        private static bool TryReadByte(byte[] packets, int position, out int value)
        {
            value = 0;
            if (position < 0 || position >= packets.Length)
            {
                return false;
            }
            value = packets[position];
            return true;
        }
    }
}

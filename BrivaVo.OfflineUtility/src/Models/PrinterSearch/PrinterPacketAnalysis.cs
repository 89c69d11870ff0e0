/*
 * Decodes the parts of a printer's device-ID text: it splits 'LABEL:value' pieces, unpacks the
 * STATUS value into an SSTATUS, and names an operating-state bit mask. DeviceIDValue2deviceIDState
 * reads the status as a run of tag–length–value records written as hex characters. For tag 01 it
 * calls Operatingstate2NowState, which scans OpratingStateList in order and looks up the first set
 * bit in OpratingNumber2OpratingID. The list and the dictionary hold the same 21 bit values, and
 * the list alone decides which state wins when several bits are set.
 */
namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
    /// <summary>
    /// プリンターパケット解析クラスを移植
    /// NCP.cs、SNMPProtocol.cs、printerpacketanalysis.cs、deviceIDCommander.cs、RDGdeviceIDValue.csを参照し移植
    /// </summary>
    internal static class PrinterPacketAnalysis
    {
        /// <summary>
        /// Priority order for Operatingstate2NowState, where earlier entries win: a mask holding
        /// both 0x10000000 and 0x20000000 reports PRINTING, not READY. Each entry must also be a
        /// key of OpratingNumber2OpratingID, because the dictionary indexer throws on a missing
        /// key.
        /// </summary>
        private static readonly List<uint> OpratingStateList = new List<uint>
        {
            0x80000000,
            0x00040000,
            0x00000800,
            0x00020000,
            0x00400000,
            0x00200000,
            0x00001000,
            0x00004000,
            0x00080000,
            0x00800000,
            0x00010000,
            0x01000000,
            0x00002000,
            0x00100000,
            0x02000000,
            0x04000000,
            0x10000000,
            0x08000000,
            0x40000000,
            0x00008000,
            0x20000000
        };

        /// <summary>
        /// Maps each single bit to its state name; the order here does not matter, only the list's
        /// order does.
        /// </summary>
        private static readonly Dictionary<uint, string> OpratingNumber2OpratingID = new Dictionary<uint, string>
        {
            {0x80000000, "SECONDARY_POWER_OFF"},
            {0x00040000, "EMERGENCY_STOP"},
            {0x00000800, "STOP_BY_ERROR"},
            {0x00020000, "INK_NOT_READY"},
            {0x00400000, "STOP_BY_NO_CARTRIDGE"},
            {0x00200000, "STOP_BY_INK_EMPTY"},
            {0x00001000, "STOP_BY_WARNING"},
            {0x00004000, "CLEANING"},
            {0x00080000, "SLEEPING"},
            {0x00800000, "MENU"},
            {0x00010000, "END_OF_MEDIA"},
            {0x01000000, "CANCELING"},
            {0x00002000, "STOP_BY_PRINT_NOT_READY"},
            {0x00100000, "STOP_BY_HEAD_HEIGHT"},
            {0x02000000, "PAUSE"},
            {0x04000000, "DRYING"},
            {0x10000000, "PRINTING"},
            {0x08000000, "CUTTING"},
            {0x40000000, "NOT_READY"},
            {0x00008000, "HEATER_READY"},
            {0x20000000, "READY"},
        };

        /// <summary>
        /// フレンドリー情報
        /// </summary>
        public struct SdeviceIDValue
        {
            /// <summary>
            /// The m FG
            /// </summary>
            public string MFG;

            /// <summary>
            /// The m CMD
            /// </summary>
            public string CMD;

            /// <summary>
            /// The m MDL
            /// </summary>
            public string MDL;

            /// <summary>
            /// The m DES
            /// </summary>
            public string DES;

            /// <summary>
            /// The m CLASS
            /// </summary>
            public string CLASS;

            /// <summary>
            /// The m VER
            /// </summary>
            public string VER;

            /// <summary>
            /// The m PANEL
            /// </summary>
            public string PANEL;

            /// <summary>
            /// The m STATUS
            /// </summary>
            public SSTATUS STATUS;

            /// <summary>
            /// The m SID
            /// </summary>
            public string SID;

            /// <summary>
            /// The m MODE
            /// </summary>
            public string MODE;

            /// <summary>
            /// The m FMI
            /// </summary>
            public string FMI;

            /// <summary>
            /// The m LASTEVENT
            /// </summary>
            public string LASTEVENT;

            /// <summary>
            /// The m CAPABILITY
            /// </summary>
            public string CAPABILITY;

            /// <summary>
            /// プリンタのステータス
            /// </summary>
            public struct SSTATUS
            {
                /// <summary>
                /// The m STATUSVERSION
                /// </summary>
                public string STATUSVERSION;
                /// <summary>
                /// Bit mask parsed from the hex value of status tag 01; it stays 0 if that tag is
                /// missing or is not valid hex.
                /// </summary>
                public uint OPERATINGSTATE;
                /// <summary>
                /// State name derived from OPERATINGSTATE by Operatingstate2NowState; it stays null
                /// when tag 01 was missing or failed to parse.
                /// </summary>
                public string NOWSTATE;

                /// <summary>
                /// The m COMMCHANNELBUSY
                /// </summary>
                public string COMMCHANNELBUSY;

                /// <summary>
                /// The m INKTYPE
                /// </summary>
                public string INKTYPE;

                /// <summary>
                /// The m INKEMPTY
                /// </summary>
                public string INKEMPTY;

                /// <summary>
                /// The m INKCAPACITY
                /// </summary>
                public string INKCAPACITY;

                /// <summary>
                /// The m INKREMAIN
                /// </summary>
                public string INKREMAIN;

                /// <summary>
                /// The m PRINTAREAWID_R2R
                /// </summary>
                public string PRINTAREAWID_R2R;

                /// <summary>
                /// The m HEATINGTEMPER
                /// </summary>
                public string HEATINGTEMPER;

                /// <summary>
                /// The m HEATINGCONTROL
                /// </summary>
                public string HEATINGCONTROL;

                /// <summary>
                /// The m MEDIAREMAIN
                /// </summary>
                public string MEDIAREMAIN;

                /// <summary>
                /// The m PRINTAREALEN
                /// </summary>
                public string PRINTAREALEN;

                /// <summary>
                /// The m PRINTAREAWID_FB
                /// </summary>
                public string PRINTAREAWID_FB;

                /// <summary>
                /// The m CONTROLINFO
                /// </summary>
                public string CONTROLINFO;
            }
        }

        /// <summary>
        /// プリンタの停止要因から動作状態を取得する。
        /// </summary>
        /// <param name="OPERATINGSTATE">プリンタの停止要因</param>
        /// <returns>動作状態</returns>
        public static string Operatingstate2NowState(uint OPERATINGSTATE)
        {
            foreach (uint key in OpratingStateList)
            {
                // Any overlapping bit counts. A mask of 0, or one holding only bits that are not
                // in the list, falls through to NOT_CONNECT.
                if ((OPERATINGSTATE & key) != 0)
                {
                    return OpratingNumber2OpratingID[key];
                }
            }
            return "NOT_CONNECT";
        }

        /// <summary>
        /// プリンタのフレンドリー名の属性を取得する。
        /// </summary>
        /// <param name="packet">パケット情報</param>
        /// <returns>プリンターIDのラベル情報</returns>
        public static string GetdeviceIDLabel(String packet)
        {
            // Takes everything before the first ':', so 'VER:1.2:3' gives 'VER'. The piece must
            // contain ':', which Packet2deviceIDValue checks first, because IndexOf returns -1
            // otherwise and Substring(0, -1) throws.
            int value = packet.IndexOf(":");
            return packet.Substring(0, value);
        }

        /// <summary>
        /// プリンタのフレンドリー名の値を取得する。
        /// </summary>
        /// <param name="packet">パケット情報</param>
        /// <returns>プリンターIDのデータ</returns>
        public static string GetdeviceIDValue(String packet)
        {
            // Takes everything after the first ':', so 'VER:1.2:3' gives '1.2:3'. Without a ':'
            // the index becomes 0 and the whole string comes back unchanged.
            int value = packet.IndexOf(":") + 1;
            return packet.Remove(0, value);
        }

        /// <summary>
        /// プリンタのステータスを取得する。
        /// </summary>
        /// <param name="strStatus">ステータス情報</param>
        /// <returns>プリンタステータス</returns>
        public static SdeviceIDValue.SSTATUS DeviceIDValue2deviceIDState(String strStatus)
        {
            // Each record is a 2-character tag, a 2-hex-digit length, then that many characters of
            // value. The loop consumes one record per pass until fewer than 4 characters remain.
            int len = strStatus.Length;
            SdeviceIDValue.SSTATUS p_status;
            p_status = new SdeviceIDValue.SSTATUS();
            while (len >= 4)
            {
                // Example: '000201010820000000' first gives tag 00, length 2 and value '01', then
                // tag 01, length 8 and value '20000000', which sets OPERATINGSTATE to 0x20000000
                // and NOWSTATE to READY.
                String argument = strStatus.Substring(0, 2);
                byte datalen = 0;

                try
                {
                    // Lengths are hex, so '0A' means 10 characters. A length that is not hex ends
                    // parsing, and the fields already filled are kept.
                    if (!byte.TryParse(strStatus.AsSpan(2, 2), System.Globalization.NumberStyles.HexNumber, null, out datalen))
                    {
                        break;
                    }
                    // A record that claims more characters than remain ends parsing here, which
                    // keeps the Substring calls below inside the string.
                    if (datalen + 4 > len)
                    {
                        break;
                    }
                }
                catch
                {
                    break;
                }
                // Tags are matched as exact uppercase strings, so '0a' falls to default and is
                // skipped like any unknown tag.
                switch (argument)
                {
                    case "00":
                        {
                            p_status.STATUSVERSION = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "01":
                        {
                            // The uint parse accepts up to 8 hex digits; a longer or non-hex value
                            // leaves both OPERATINGSTATE and NOWSTATE as they were.
                            if (uint.TryParse(strStatus.AsSpan(4, datalen), System.Globalization.NumberStyles.HexNumber, null, out var operatingState))
                            {
                                p_status.OPERATINGSTATE = operatingState;
                                p_status.NOWSTATE = Operatingstate2NowState(p_status.OPERATINGSTATE);
                            }
                        }
                        break;
                    case "02":
                        {
                            p_status.COMMCHANNELBUSY = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "03":
                        {
                            p_status.INKTYPE = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "04":
                        {
                            p_status.INKEMPTY = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "05":
                        {
                            p_status.INKCAPACITY = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "06":
                        {
                            p_status.INKREMAIN = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "07":
                        {
                            p_status.PRINTAREAWID_R2R = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "08":
                        {
                            p_status.HEATINGTEMPER = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "09":
                        {
                            p_status.HEATINGCONTROL = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "0A":
                        {
                            p_status.MEDIAREMAIN = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "0B":
                        {
                            p_status.PRINTAREALEN = strStatus.Substring(4, datalen);
                        }
                        break;
                    case "0C":
                        {
                            p_status.PRINTAREAWID_FB = strStatus.Substring(4, datalen);
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
                // Drops the 4 header characters plus the value, for known and unknown tags alike;
                // a length of 00 still removes 4 characters, so every pass shortens the string.
                strStatus = strStatus.Remove(0, datalen + 4);
                len = strStatus.Length;
            }
            // Fields for tags that never appeared stay null, and OPERATINGSTATE stays 0.
            return p_status;
        }
    }

}

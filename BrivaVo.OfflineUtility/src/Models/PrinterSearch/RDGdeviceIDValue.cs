/*
 * Holds one printer's parsed device-ID fields and answers queries about its model, firmware,
 * serial, mode, ink slots and operating state. Packet2deviceIDValue fills the SdeviceIDValue
 * struct from 'LABEL:value' pieces and passes the STATUS value to PrinterPacketAnalysis for
 * decoding; the accessors then read that struct. The ink methods depend on STATUSVERSION: version
 * 00 packs 2 hex characters per slot in INKTYPE and version 01 packs 4. CartridgeSlots bounds the
 * slot argument of every per-slot method.
 */
namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
    /// <summary>
    /// デバイス情報クラス フレンドリ名(MLC情報含む)を解析してデバイス情報クラスに格納します
    /// NCP.cs、SNMPProtocol.cs、printerpacketanalysis.cs、deviceIDCommander.cs、RDGdeviceIDValue.csを参照し移植
    /// </summary>
    internal class RDGdeviceIDValue
    {
        /// <summary>
        /// デバイス情報
        /// </summary>
        protected PrinterPacketAnalysis.SdeviceIDValue m_deviceIDValue;

        /// <summary>
        /// フレンドリ名をデバイス情報に設定します。
        /// </summary>
        /// <param name="RecvPackets"></param>
        public void Packet2deviceIDValue(string[] RecvPackets)
        {
            string label;
            string value;

            // Pieces are handled in order, and a later piece with the same label overwrites an
            // earlier one.
            foreach (var recvpacket in RecvPackets)
            {
                // Parsing stops at the first piece without ':', so later pieces are ignored,
                // including an empty last piece left by a trailing ';'.
                if (!recvpacket.Contains(':'))
                {
                    return;
                }

                label = PrinterPacketAnalysis.GetdeviceIDLabel(recvpacket);
                value = PrinterPacketAnalysis.GetdeviceIDValue(recvpacket);

                // Labels are matched exactly and case-sensitively, and unknown labels are skipped.
                switch (label)
                {
                    case "MFG":
                        {
                            m_deviceIDValue.MFG = value;
                        }
                        break;
                    case "CMD":
                        {
                            m_deviceIDValue.CMD = value;
                        }
                        break;
                    case "MDL":
                        {
                            m_deviceIDValue.MDL = value;
                        }
                        break;
                    case "DES":
                        {
                            m_deviceIDValue.DES = value;
                        }
                        break;
                    case "CLASS":
                        {
                            m_deviceIDValue.CLASS = value;
                        }
                        break;
                    case "VER":
                        {
                            m_deviceIDValue.VER = value;
                        }
                        break;
                    case "PANEL":
                        {
                            m_deviceIDValue.PANEL = value;
                        }
                        break;
                    case "STATUS":
                        {
                            // Replaces the whole status struct, so a second STATUS piece discards
                            // every field set by the first.
                            m_deviceIDValue.STATUS = PrinterPacketAnalysis.DeviceIDValue2deviceIDState(value);
                        }
                        break;
                    case "SID":
                    // SID and SN both fill the serial number, and whichever comes later wins.
                    case "SN":
                        {
                            m_deviceIDValue.SID = value;
                        }
                        break;
                    case "MODE":
                        {
                            m_deviceIDValue.MODE = value;
                        }
                        break;
                    case "FMI":
                        {
                            m_deviceIDValue.FMI = value;
                        }
                        break;
                    case "LASTEVENT":
                        {
                            m_deviceIDValue.LASTEVENT = value;
                        }
                        break;
                    case "CAPABILITY":
                    // CAPABILITY and NIF share one field in the same way.
                    case "NIF":
                        {
                            m_deviceIDValue.CAPABILITY = value;
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }

            return;
        }

        /// <summary>
        /// プリンタの機種名を返す。
        /// </summary>
        /// <returns>機種名</returns>
        public string ProductName
            () { return m_deviceIDValue.MDL; }

        /// <summary>
        /// プリンタのファームウェアのバージョンを返す。
        /// </summary>
        /// <returns>ファームウェアのバージョン</returns>
        public string FirmwareVersion
            () { return m_deviceIDValue.VER; }

        /// <summary>
        /// プリンタのパネルのバージョンを返す。
        /// </summary>
        /// <returns>パネルのバージョン</returns>
        public string PanelVersion
            () { return m_deviceIDValue.PANEL; }

        /// <summary>
        /// プリンタのシリアルナンバーを返す。
        /// </summary>
        /// <returns>シリアルナンバー</returns>
        public string SerialNumber
            () { return m_deviceIDValue.SID; }

        /// <summary>
        /// プリンタの動作モードがアプリケーションモードかを返す。
        /// </summary>
        /// <returns>動作モードがアプリケーションモードで起動しているか</returns>
        public bool IsApplicationMode()
        { return (m_deviceIDValue.MODE == "APPLICATION"); }

        /// <summary>
        /// プリンタの動作モードが起動モードかを返す。
        /// </summary>
        /// <returns>動作モードが起動モードで起動しているか</returns>
        public bool IsIPLMode()
        { return (m_deviceIDValue.MODE == "IPL"); }

        #region ink

        /// <summary>
        /// プリンタに装着されているカートリッジスロットの数を返す。
        /// </summary>
        /// <returns>カートリッジスロットの数</returns>
        public short CartridgeSlots()
        {
            // The slot count follows INKTYPE's length: 16 characters give 8 slots under version 00
            // and 4 under version 01, and any other version gives 0. INKTYPE must be present when
            // the version is 00 or 01, since its Length is read.
            short cartridgeSlots = 0;
            if (m_deviceIDValue.STATUS.STATUSVERSION == "00")
            {
                cartridgeSlots = (short)(m_deviceIDValue.STATUS.INKTYPE.Length / 2);
            }
            else if (m_deviceIDValue.STATUS.STATUSVERSION == "01")
            {
                cartridgeSlots = (short)(m_deviceIDValue.STATUS.INKTYPE.Length / 4);
            }
            // These two models report 7 slots whatever INKTYPE holds, which matches the 7-entry
            // tables in ConvertSlot2Cartridge.
            if (ProductName() == "LEF-300" || ProductName() == "LEF2-300")
            {
                cartridgeSlots = 7;
            }
            return cartridgeSlots;
        }

        /// <summary>
        /// プリンタに装着されているスロット番号のインクの状態を返す。
        /// </summary>
        /// <param name="slot">スロット番号</param>
        /// <returns>インクの状態</returns>
        public ushort InkStatus(short slot)
        {
            // Out-of-range slots return 0. Otherwise one hex digit of INKEMPTY is read at the raw
            // slot index, without ConvertSlot2Cartridge; 'A' gives 10.
            if (slot < 0 || CartridgeSlots() <= slot)
            {
                return 0;
            }
            return ushort.Parse(m_deviceIDValue.STATUS.INKEMPTY.Substring(slot, 1), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// プリンタに装着されているスロット番号のインクの容量を返す。
        /// </summary>
        /// <param name="slot">スロット番号</param>
        /// <returns>インクの容量</returns>
        public short InkCapacity(short slot)
        {
            // Out-of-range slots return 1 rather than 0. Otherwise 4 hex digits are read at
            // slot*4: slot 2 reads characters 8 to 11, and '03E8' gives 1000. A hex parse into
            // short makes values from '8000' upward negative.
            if (slot < 0 || CartridgeSlots() <= slot)
            {
                return 1;
            }
            //ミリ単位で返す。
            return short.Parse(m_deviceIDValue.STATUS.INKCAPACITY.Substring(slot * 4, 4), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// プリンタに装着されているスロット番号のインクの残量を返す。
        /// </summary>
        /// <param name="slot">スロット番号</param>
        /// <returns>インクの残量</returns>
        public short InkRemain(short slot)
        {
            // Uses the same layout as InkCapacity, but an out-of-range slot returns 0.
            if (slot < 0 || CartridgeSlots() <= slot)
            {
                return 0;
            }
            //ミリ単位で返す。
            return short.Parse(m_deviceIDValue.STATUS.INKREMAIN.Substring(slot * 4, 4), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// プリンタに装着されているスロット番号に装着が適したインクカートリッジのインクの色(下位2バイト)とセット向け(上位1バイト)を
        /// 返す。但し、インク残量/インク容量がミリ単位(フル表示機)出ない場合には、色を返さないと共にセットの方向を返さない。
        /// </summary>
        /// <param name="slot">スロット番号</param>
        /// <returns>インクの要求状態</returns>
        public ushort ExpectedInk(short slot)
        {
            // Out-of-range slots return 0. Otherwise the slot is mapped to a cartridge index
            // before INKTYPE is read.
            if (slot < 0 || CartridgeSlots() <= slot)
            {
                return 0;
            }

            //取得されたスロット番号をIDに直す
            short cartridge = ConvertSlot2Cartridge(slot);

            // Version 00 takes 2 characters and inserts a '0' after the first, so '3A' becomes
            // '30A', which is 778. Version 01 takes 4 characters, so '0105' gives 261. Any other
            // version keeps "00" and returns 0.
            String iType = "00";
            if (m_deviceIDValue.STATUS.STATUSVERSION == "00")
            {
                iType = m_deviceIDValue.STATUS.INKTYPE.Substring(cartridge * 2, 2);
                iType = iType.Insert(1, "0");
            }
            else if (m_deviceIDValue.STATUS.STATUSVERSION == "01")
            {
                iType = m_deviceIDValue.STATUS.INKTYPE.Substring(cartridge * 4, 4);
            }

            return ushort.Parse(iType, System.Globalization.NumberStyles.HexNumber);
        }
        #endregion

        #region operating status

        /// <summary>
        /// プリンタの現在の動作状態を返す。
        /// </summary>
        /// <returns>プリンタの現在の動作状態</returns>
        public uint OperatingState()
        {
            // Raw bit mask; Operatingstate2NowState in PrinterPacketAnalysis turns it into a name.
            return m_deviceIDValue.STATUS.OPERATINGSTATE;
        }
        #endregion

        #region private

        /// <summary>
        /// Reorders slots per model, e.g. slot 0 on LEF-20 becomes 5. slot must be below the chosen
        /// table's length of 6, 7 or 8 entries.
        /// </summary>
        private short ConvertSlot2Cartridge(short slot)
        {
            short[] table;

            // Unlisted models, including a null product name, fall to the identity table.
            switch (ProductName())
            {
                case "LEC2-300":
                case "LEC2-330":
                case "LEC2-640":
                    table = new short[]/*                   医療へ ->|  <- 退避 */
                                        { 6, 1, 5, 2, 3, 4, 0, 7 };
                    break;

                case "LEF-12":
                case "LEF-12i":
                    table = new short[] { 2, 3, 4, 5, 1, 0 };
                    break;

                case "LEF-20":
                case "LEF-200":
                case "LEF2-200":
                case "SF-200":
                    table = new short[] { 5, 4, 3, 2, 1, 0 };
                    break;

                case "LEF-300":
                case "LEF-300M":
                    table = new short[] { 0, 1, 2, 3, 4, 5, 6 };
                    break;

                case "LEF2-300":
                    table = new short[] { 2, 3, 4, 5, 0, 1, 6 };
                    break;

                case "VG-640":
                case "VG-540":
                    table = new short[]/*                   医療へ ->|  <- 退避 */
                                        { 2, 5, 0, 7, 6, 1, 4, 3 };
                    break;

                default:
                    table = new short[] { 0, 1, 2, 3, 4, 5, 6, 7 };
                    break;
            }
            return table[slot];
        }

        #endregion
    }

}

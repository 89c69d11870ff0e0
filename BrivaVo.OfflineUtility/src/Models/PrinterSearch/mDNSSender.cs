using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
    /// <summary>
    /// All members are static or nested types. Between searches, the only state kept is
    /// IsMulticastWaiting and whatever list the caller passes back into SearchmDNSInfo.
    /// </summary>
    class mDNSSender
    {
        /// <summary>
        /// Standard mDNS IPv4 group and port. Queries go to this endpoint, and the multicast-mode
        /// receiver binds this port on every address.
        /// </summary>
        private static readonly ushort MDNS_PORT = 5353;
        private static readonly IPAddress MDNS_ADDRESS_Ipv4 = new IPAddress(new byte[] { 224, 0, 0, 251 });
        private static readonly IPEndPoint MdnsEndpointIpv4 = new IPEndPoint(MDNS_ADDRESS_Ipv4, MDNS_PORT);

        /// <summary>
        /// DNS-SD service type names in the dotted form that MakemDNSQueryPacket splits into
        /// labels.
        /// </summary>
        public static readonly string PRINTER_QNAME = "_printer._tcp.local";
        public static readonly string DATASTREAM_QNAME = "_pdl-datastream._tcp.local";

        /// <summary>
        /// Masks and shifts for the 16-bit header flags word: QR is bit 15, OPCODE bits 11-14, AA
        /// bit 10, TC bit 9, RD bit 8, RA bit 7, Z bits 4-6 and RCODE bits 0-3.
        /// </summary>
        public static readonly ushort DNS_QR_FIELD = 0x8000;
        public static readonly byte DNS_QR_SHIFT = 15;
        /// <summary>
        /// The _N constants hold the value already shifted into position. For example, DNS_OPCODE_1
        /// is 1 &lt;&lt; 11 = 0x0800, so it can be ORed into or compared against the masked flags
        /// word directly.
        /// </summary>
        public static readonly ushort DNS_QR_0 = (ushort)(0x0000 << DNS_QR_SHIFT);
        public static readonly ushort DNS_QR_1 = (ushort)(0x0001 << DNS_QR_SHIFT);
        public static readonly ushort DNS_OPCODE_FIELD = 0x7800;
        public static readonly byte DNS_OPCODE_SHIFT = 11;
        public static readonly ushort DNS_OPCODE_0 = (ushort)(0x0000 << DNS_OPCODE_SHIFT);
        public static readonly ushort DNS_OPCODE_1 = (ushort)(0x0001 << DNS_OPCODE_SHIFT);
        public static readonly ushort DNS_OPCODE_2 = (ushort)(0x0002 << DNS_OPCODE_SHIFT);
        public static readonly ushort DNS_OPCODE_4 = (ushort)(0x0004 << DNS_OPCODE_SHIFT);
        public static readonly ushort DNS_OPCODE_5 = (ushort)(0x0005 << DNS_OPCODE_SHIFT);
        public static readonly ushort DNS_AA_FIELD = 0x0400;
        public static readonly byte DNS_AA_SHIFT = 10;
        public static readonly ushort DNS_TC_FIELD = 0x0200;
        public static readonly byte DNS_TC_SHIFT = 9;
        public static readonly ushort DNS_RD_FIELD = 0x0100;
        public static readonly byte DNS_RD_SHIFT = 8;
        public static readonly ushort DNS_RD_0 = (ushort)(0x0000 << DNS_RD_SHIFT);
        public static readonly ushort DNS_RD_1 = (ushort)(0x0001 << DNS_RD_SHIFT);
        public static readonly ushort DNS_RA_FIELD = 0x0080;
        public static readonly byte DNS_RA_SHIFT = 7;
        public static readonly ushort DNS_ZERO_FIELD = 0x0070;
        public static readonly ushort DNS_RCODE_FIELD = 0x000F;
        public static readonly byte DNS_RCODE_SHIFT = 0;
        /// <summary>
        /// RCODE sits in the low four bits, so its values need no shift.
        /// </summary>
        public static readonly ushort DNS_RCODE_0 = 0;
        public static readonly ushort DNS_RCODE_1 = 1;
        public static readonly ushort DNS_RCODE_2 = 2;
        public static readonly ushort DNS_RCODE_3 = 3;
        public static readonly ushort DNS_RCODE_4 = 4;
        public static readonly ushort DNS_RCODE_5 = 5;
        public static readonly ushort DNS_RCODE_6 = 6;
        public static readonly ushort DNS_RCODE_7 = 7;
        public static readonly ushort DNS_RCODE_8 = 8;
        public static readonly ushort DNS_RCODE_9 = 9;
        public static readonly ushort DNS_RCODE_10 = 10;

        /// <summary>
        /// Resource record type codes as they appear on the wire. Only A, PTR, TXT and SRV are
        /// turned into items by AnalysisPacket.
        /// </summary>
        public static readonly ushort DNS_TYPE_A = 1;
        public static readonly ushort DNS_TYPE_NS = 2;
        public static readonly ushort DNS_TYPE_MD = 3;
        public static readonly ushort DNS_TYPE_MF = 4;
        public static readonly ushort DNS_TYPE_CNAME = 5;
        public static readonly ushort DNS_TYPE_SOA = 6;
        public static readonly ushort DNS_TYPE_MB = 7;
        public static readonly ushort DNS_TYPE_MG = 8;
        public static readonly ushort DNS_TYPE_MR = 9;
        public static readonly ushort DNS_TYPE_NULL = 10;
        public static readonly ushort DNS_TYPE_WKS = 11;
        public static readonly ushort DNS_TYPE_PTR = 12;
        public static readonly ushort DNS_TYPE_HINFO = 13;
        public static readonly ushort DNS_TYPE_MINFO = 14;
        public static readonly ushort DNS_TYPE_MX = 15;
        public static readonly ushort DNS_TYPE_TXT = 16;
        public static readonly ushort DNS_TYPE_AAAA = 28;
        public static readonly ushort DNS_TYPE_SRV = 33;
        public static readonly ushort DNS_TYPE_OPT = 41;
        public static readonly ushort DNS_TYPE_NSEC = 47;
        public static readonly ushort DNS_TYPE_AXFR = 252;
        public static readonly ushort DNS_TYPE_MAILB = 253;
        public static readonly ushort DNS_TYPE_MAILA = 254;
        /// <summary>
        /// 255 is the "any type" query type, which MakemDNSQueryPacket always asks for.
        /// </summary>
        public static readonly ushort DNS_TYPE_ALL = 255;

        /// <summary>
        /// Class codes for the low 15 bits of the class field.
        /// </summary>
        public static readonly ushort DNS_CLASS_IN = 1;
        public static readonly ushort DNS_CLASS_CS = 2;
        public static readonly ushort DNS_CLASS_CH = 3;
        public static readonly ushort DNS_CLASS_HS = 4;
        public static readonly ushort DND_CLASS_ALL = 255;
        /// <summary>
        /// Both names refer to the top bit of the class field. In an mDNS question it requests a
        /// unicast reply; in an mDNS answer the same bit marks cache flush.
        /// </summary>
        public static readonly ushort DNS_CLASS_UR = 0x8000;
        public static readonly ushort DNS_CLASS_CF = 0x8000;

        /// <summary>
        /// True while a multicast-mode search holds the receive socket on port 5353. It is cleared
        /// when that search finishes or when binding the port fails.
        /// </summary>
        private static bool IsMulticastWaiting = false;


        /// <summary>
        /// All distinct records received from one source address, accumulated across packets and
        /// across searches that reuse the same list.
        /// </summary>
        internal class DNSRecordItemHolder
        {
            /// <summary>
            /// Source address of the replies. GetmDNSList sets it before adding the holder to the
            /// list and matches on it to find an existing holder.
            /// </summary>
            public IPAddress address;
            /// <summary>
            /// Records with no Equals match among earlier items in the holder. GetmDNSList appends
            /// in arrival order.
            /// </summary>
            public List<DNSRecordItemBase> ItemList = new List<DNSRecordItemBase>();
        }

        /// <summary>
        /// Base for parsed resource records. Two items are equal only if they have the same runtime
        /// type and owner name, and each subclass narrows equality further by its own data.
        /// </summary>
        internal class DNSRecordItemBase
        {
            /// <summary>
            /// Set by each subclass constructor. AnalysisPacket discards any item left false, so a
            /// disabled item never reaches a holder.
            /// </summary>
            public bool enable { get; protected set; }
            public string name { get; private set; }
            public DNSRecordItemBase(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// Comparing runtime types keeps, for example, an A record and a PTR record with the
            /// same owner name apart. This check also lets subclasses cast after calling
            /// base.Equals.
            /// </summary>
            public override bool Equals(object? obj)
            {
                if (obj == null || this.GetType() != obj.GetType())
                {
                    return false;
                }
                DNSRecordItemBase rec = (DNSRecordItemBase)obj;
                return this.name.Equals(rec.name);
            }

            public override int GetHashCode()
            {
                return name.GetHashCode();
            }

            /// <summary>
            /// Dispatches on the record type and returns null in three cases: the record data runs
            /// past the packet, the type is not A, PTR, TXT or SRV, or the constructed item reports
            /// enable false. pos and length describe the RDATA slice. Because pos is passed by
            /// value, the caller must advance past the RDATA itself.
            /// </summary>
            public static DNSRecordItemBase? AnalysisPacket(string name, ushort type, byte[] packet, int pos, int length)
            {
                DNSRecordItemBase? item = null;
                // Rejects a declared RDATA length that overruns the received bytes before any
                // constructor reads from the slice.
                if (packet.Length < (pos + length))
                {
                    return null;
                }

                if (type == DNS_TYPE_A)
                {
                    item = new DNSARecordItem(name, packet, pos, length);
                }
                else if (type == DNS_TYPE_PTR)
                {
                    item = new DNSPTRRecordItem(name, packet, pos, length);
                }
                else if (type == DNS_TYPE_TXT)
                {
                    item = new DNSTXTRecordItem(name, packet, pos, length);
                }
                else if (type == DNS_TYPE_SRV)
                {
                    item = new DNSSRVRecordItem(name, packet, pos, length);
                }
                // Callers only need to test for null, because a constructed but invalid item is
                // reduced to null here.
                if ((item != null) && (!item.enable))
                {
                    item = null;
                }

                return item;
            }
        }

        /// <summary>
        /// IPv4 address record. The first four RDATA bytes become ip_address.
        /// </summary>
        internal class DNSARecordItem : DNSRecordItemBase
        {
            public IPAddress ip_address { get; private set; }
            public DNSARecordItem(string name, byte[] packet, int pos, int length) : base(name)
            {
                // Needs at least four data bytes. Extra bytes beyond four are ignored rather than
                // rejected.
                if (4 <= length)
                {
                    this.enable = true;
                }
                else
                {
                    this.enable = false;
                }

                if (this.enable)
                {
                    byte[] v = new byte[4];
                    Array.Copy(packet, pos, v, 0, 4);
                    ip_address = new IPAddress(v);
                }
                else
                {
                    // Disabled items get IPAddress.None so the property is never null.
                    // AnalysisPacket drops such items anyway.
                    ip_address = IPAddress.None;
                }
            }

            public override bool Equals(object? obj)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                // This cast cannot fail, because base.Equals already returned false for any other
                // runtime type.
                DNSARecordItem rec = (DNSARecordItem)obj;
                return this.ip_address.Equals(rec.ip_address);
            }
            /// <summary>
            /// Hashes on the address alone. Items equal under Equals share an address, so their
            /// hashes agree.
            /// </summary>
            public override int GetHashCode()
            {
                return ip_address.GetHashCode();
            }
        }

        /// <summary>
        /// Pointer record whose RDATA is one domain name, which may be compressed.
        /// </summary>
        internal class DNSPTRRecordItem : DNSRecordItemBase
        {
            public string domain_name { get; private set; }
            public DNSPTRRecordItem(string name, byte[] packet, int pos, int length) : base(name)
            {
                int p = pos;
                // GetDomainName advances pos past the bytes the name occupies at this location. A
                // compression pointer counts as two bytes, whatever it points to.
                domain_name = GetDomainName(packet, ref pos);
                // The item is valid only if the name ends exactly at the end of RDATA. For
                // example, with pos 40 and length 11, the name must end at 51; a name that is
                // shorter, longer or cut off disables the item.
                if ((p + length) == pos)
                {
                    this.enable = true;
                }
                else
                {
                    this.enable = false;
                }
            }

            /// <summary>
            /// Two PTR items match when their owner names and target names are equal.
            /// </summary>
            public override bool Equals(object? obj)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                DNSPTRRecordItem rec = (DNSPTRRecordItem)obj;
                return this.domain_name.Equals(rec.domain_name);
            }
            public override int GetHashCode()
            {
                return domain_name.GetHashCode();
            }
        }

        /// <summary>
        /// Text record split into key/value pairs. Equality rests only on the value of a UUID key.
        /// </summary>
        internal class DNSTXTRecordItem : DNSRecordItemBase
        {
            /// <summary>
            /// Pairs are kept in packet order. Duplicate keys are kept, and lookups here take the
            /// first match.
            /// </summary>
            public List<KeyValuePair<string, string>> txt_pair { get; private set; } = new List<KeyValuePair<string, string>>();

            /// <summary>
            /// RDATA is a sequence of strings, each preceded by a single length byte. The
            /// constructor always ends enabled, even if the loop stops early.
            /// </summary>
            public DNSTXTRecordItem(string name, byte[] packet, int pos, int length) : base(name)
            {
                int end = pos + length;
                while (pos < end)
                {
                    // Length byte of the next string, from 0 to 255.
                    int tlen = packet[pos++] & 0xFF;
                    // A string that would overrun the RDATA stops parsing; pairs already read are
                    // kept.
                    if (end < (pos + tlen))
                    {
                        break;
                    }

                    // Each string is split at '='. "MDL=X1" gives key "MDL" and value "X1";
                    // "a=b=c" gives value "b", because only the first two parts are used; "flag"
                    // gives an empty value.
                    string[] r = new ASCIIEncoding().GetString(packet, pos, tlen).Split('=');
                    if (2 <= r.Length)
                    {
                        KeyValuePair<string, string> add = new KeyValuePair<string, string> ( r[0], r[1] );
                        txt_pair.Add(add);
                    }
                    else if (1 == r.Length)
                    {
                        KeyValuePair<string,string> add = new KeyValuePair<string,string> ( r[0], string.Empty );
                        txt_pair.Add(add);
                    }

                    // Moves to the next length byte. A zero-length string adds a pair with an
                    // empty key and only advances past its length byte.
                    pos += tlen;
                }
                this.enable = true;
            }

            /// <summary>
            /// Two TXT items match only when both have a non-empty UUID value and the values are
            /// equal. An item with no UUID entry compares unequal to every item, so GetmDNSList
            /// keeps each such record.
            /// </summary>
            public override bool Equals(object? obj)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                DNSTXTRecordItem rec = (DNSTXTRecordItem)obj;

                string devid_s = string.Empty;
                foreach (KeyValuePair<string, string> decl in this.txt_pair)
                {
                    if (decl.Key.Equals("UUID"))
                    {
                        devid_s = decl.Value;
                        break;
                    }
                }
                if (devid_s == string.Empty)
                {
                    return false;
                }

                string devid_o = string.Empty;
                foreach (KeyValuePair<string, string> decl in rec.txt_pair)
                {
                    if (decl.Key.Equals("UUID"))
                    {
                        devid_o = decl.Value;
                        break;
                    }
                }
                if (devid_o == string.Empty)
                {
                    return false;
                }

                // Compares only the first UUID value found on each side.
                return devid_s.Equals(devid_o);
            }
            /// <summary>
            /// Hashes the first UUID value, or the empty string when there is none.
            /// </summary>
            public override int GetHashCode()
            {
                string devid_s = string.Empty;
                foreach (KeyValuePair<string, string> decl in this.txt_pair)
                {
                    if (decl.Key.Equals("UUID"))
                    {
                        devid_s = decl.Value;
                        break;
                    }
                }
                return devid_s.GetHashCode();
            }
        }

        /// <summary>
        /// Service record with three big-endian 16-bit fields, priority, weight and port, followed
        /// by a target domain name.
        /// </summary>
        internal class DNSSRVRecordItem : DNSRecordItemBase
        {
            public ushort priority { get; private set; }
            public ushort weight { get; private set; }
            public ushort port { get; private set; }
            public string target { get; private set; }

            /// <summary>
            /// Reads the fixed six bytes in order, then the target name. Equality and hashing look
            /// only at the owner name and the target.
            /// </summary>
            public DNSSRVRecordItem(string name, byte[] packet, int pos, int length) : base(name)
            {
                // Fewer than six bytes cannot hold the fixed fields. target is set so that it is
                // never null.
                if (length < 6)
                {
                    this.enable = false;
                    target = string.Empty;
                    return;
                }

                // Big-endian read: bytes 0x1F 0x90 give (0x1F << 8) | 0x90 = 8080.
                priority = (ushort)(((packet[pos] & 0xFF ) << 8) | (packet[pos + 1] & 0xFF ));
                pos += 2;

                weight = (ushort)(((packet[pos] & 0xFF ) << 8) | (packet[pos + 1] & 0xFF));
                pos += 2;

                port = (ushort)(((packet[pos] & 0xFF ) << 8) | (packet[pos + 1] & 0xFF));
                pos += 2;

                // The name starts right after the six fixed bytes. Compression pointers in it
                // refer back into the whole packet.
                target = GetDomainName(packet, ref pos);

                this.enable = true;
            }

            /// <summary>
            /// Records for the same service instance pointing at the same host match, whatever
            /// their port or priority.
            /// </summary>
            public override bool Equals(object? obj)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                DNSSRVRecordItem rec = (DNSSRVRecordItem)obj;
                return target.Equals(rec.target);

            }
            public override int GetHashCode()
            {
                return target.GetHashCode();
            }
        }

        /// <summary>
        /// Summarizes one responder's held items. enable becomes true only when some TXT record has
        /// usb_MFG exactly equal to "BrivaVo".
        /// </summary>
        internal class RDGmDNSRecord
        {
            public string mdl { get; private set; } = string.Empty;
            public string domain_name { get; private set; } = string.Empty;

            /// <summary>
            /// Goes through the holder's items in list order. Repeated A addresses are stored once,
            /// and for PTR names and usb_MDL values the last one seen wins.
            /// </summary>
            public RDGmDNSRecord(DNSRecordItemHolder itemHodler)
            {
                this.enable = false;
                this.ip_address_list = new List<IPAddress>();

                foreach (DNSRecordItemBase item in itemHodler.ItemList)
                {
                    if (item is DNSARecordItem)
                    {
                        DNSARecordItem recitem = (DNSARecordItem)item;
                        // List.Contains uses IPAddress equality, so the same address received from
                        // several A records appears once.
                        if (!this.ip_address_list.Contains(recitem.ip_address))
                        {
                            this.ip_address_list.Add(recitem.ip_address);
                        }
                    }
                    else if (item is DNSPTRRecordItem)
                    {
                        DNSPTRRecordItem recitem = (DNSPTRRecordItem)item;
                        // Only one domain name is kept. With several PTR records, the last one in
                        // the holder decides.
                        this.domain_name = recitem.domain_name;
                    }
                    else if (item is DNSTXTRecordItem)
                    {
                        DNSTXTRecordItem recitem = (DNSTXTRecordItem)item;
                        foreach (KeyValuePair<string, string> txt_pair in recitem.txt_pair)
                        {
                            // Keys and values are matched exactly and case-sensitively. Any other
                            // TXT key is ignored.
                            if (txt_pair.Key.Equals("usb_MFG"))
                            {
                                if (txt_pair.Value.Equals("BrivaVo"))
                                {
                                    this.enable = true;
                                }
                            }
                            else if (txt_pair.Key.Equals("usb_MDL"))
                            {
                                // The model text comes from the last usb_MDL entry across all of
                                // the holder's TXT records.
                                this.mdl = txt_pair.Value;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Stays false unless the constructor found the required manufacturer entry.
            /// </summary>
            public bool enable
            {
                get; private set;
            }

            /// <summary>
            /// Distinct IPv4 addresses from the holder's A records. The list is empty when there
            /// were none.
            /// </summary>
            public List<IPAddress> ip_address_list
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Writes a single-question query into packet and returns the number of bytes written, or 0
        /// as soon as the buffer is too small. For "_printer._tcp.local" the layout is a 12-byte
        /// header, then the name as 9+5+6 label bytes plus a zero terminator (21 bytes), then 4
        /// bytes of type and class: 37 bytes in all.
        /// </summary>
        private static int MakemDNSQueryPacket(byte[] packet, string question_domain, bool unicast_response)
        {
            int pos = 0;

            // Each dot-separated part becomes one length-prefixed label. The label length is
            // written as a single byte.
            string[] names = question_domain.Split('.');

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            // ID 0. GetmDNSList only parses replies whose header yields this same zero ID.
            ushort id = 0;
            packet[pos++] = (byte)((id >> 8) & 0xFF);
            packet[pos++] = (byte)((id >> 0) & 0xFF);

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            // Both constants are zero, so the flags word is 0x0000: a standard query with no
            // recursion requested.
            ushort flag = (ushort)(DNS_OPCODE_0 | DNS_RD_0);
            packet[pos++] = (byte)((flag >> 8) & 0xFF);
            packet[pos++] = (byte)((flag >> 0) & 0xFF);

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            // One question and no answer, authority or additional records.
            ushort qdcount = 1;
            packet[pos++] = (byte)((qdcount >> 8) & 0xFF);
            packet[pos++] = (byte)((qdcount >> 0) & 0xFF);

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            ushort ancount = 0;
            packet[pos++] = (byte)((ancount >> 8) & 0xFF);
            packet[pos++] = (byte)((ancount >> 0) & 0xFF);

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            ushort nscount = 0;
            packet[pos++] = (byte)((nscount >> 8) & 0xFF);
            packet[pos++] = (byte)((nscount >> 0) & 0xFF);

            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            ushort arcount = 0;
            packet[pos++] = (byte)((arcount >> 8) & 0xFF);
            packet[pos++] = (byte)((arcount >> 0) & 0xFF);

            for(int j = 0; j < names.Length; j++)
            {
                byte[] name = System.Text.Encoding.ASCII.GetBytes(names[j]);

                // Each label needs room for its length byte plus its ASCII bytes.
                if (packet.Length < (pos + 1 + name.Length))
                {
                    return 0;
                }

                packet[pos++] = (byte)name.Length;
                for (int i = 0; i < name.Length; i++)
                {
                    packet[pos++] = name[i];
                }
            }

            if (packet.Length < (pos + 1))
            {
                return 0;
            }
            // A zero-length label ends the name.
            packet[pos++] = 0x00;

            // Asks for every record type, so one query can bring back A, PTR, TXT and SRV
            // together.
            ushort qtype = DNS_TYPE_ALL;
            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            packet[pos++] = (byte)((qtype >> 8) & 0xFF);
            packet[pos++] = (byte)((qtype >> 0) & 0xFF);

            // Class IN is 0x0001. With unicast_response set, it becomes 0x8001, asking responders
            // to reply straight to the sender.
            ushort qclass = DNS_CLASS_IN;
            if (unicast_response)
            {
                qclass |= DNS_CLASS_UR;
            }
            if (packet.Length < (pos + 2))
            {
                return 0;
            }
            packet[pos++] = (byte)((qclass >> 8) & 0xFF);
            packet[pos++] = (byte)((qclass >> 0) & 0xFF);

            // The header and question use every byte up to pos, which is the length to send.
            return pos;
        }

        /// <summary>
        /// Reads a dotted name starting at pos and joins its labels with '.'. pos is moved past the
        /// bytes the name occupies at its original location, ending after the zero label or after
        /// the first two-byte compression pointer. Bytes reached through pointers never move pos.
        /// If the data is cut off, pos goes to packet.Length (while no pointer has been followed
        /// yet) and the partial name is returned.
        /// </summary>
        private static string GetDomainName(byte[] packet, ref int pos)
        {
            int p = pos;
            bool comp = false;
            // Upper bound for the next pointer target. It starts unbounded and shrinks to each
            // target followed.
            int limit = int.MaxValue;

            string domain_name = string.Empty;
            int len;
            do
            {
                // Ran out of bytes before a terminating zero label.
                if (packet.Length <= p)
                {
                    if (!comp)
                    {
                        pos = packet.Length;
                    }
                    break;
                }
                int label_pos = p;
                // The top two bits select the kind of label: 11 marks a compression pointer, and
                // otherwise the byte is read as a label length.
                len = packet[p++] & 0xFF;
                if((len & 0xC0) == 0xC0 )
                {
                    if (packet.Length <= p)
                    {
                        if (!comp)
                        {
                            pos = packet.Length;
                        }
                        break;
                    }
                    // The 14-bit offset is built from the low six bits of this byte and all of the
                    // next one. For example, C0 14 gives offset 0x14 = 20.
                    int offset = ((len & 0x3F) << 8) | (packet[p++] & 0xFF);

                    // The name at the original location ends with this pointer, so pos stops just
                    // past its two bytes. Later labels reached through pointers leave pos alone.
                    if(!comp)
                    {
                        pos = p;
                    }

                    // 圧縮ポインタは直前の参照位置より前方のみを指す
                    if (Math.Min(limit, label_pos) <= offset)
                    {
                        // Each target must lie before both the byte where the pointer was read and
                        // every earlier target. Offsets therefore strictly decrease, which ends
                        // any pointer chain, including one that points to itself.
                        break;
                    }
                    // Worked example: reading at 40 gives label "_printer" (pos 49), then C0 14
                    // (pos 51); jumping to 20 reads "_tcp" and "local". The result is
                    // "_printer._tcp.local", with pos 51.
                    limit = offset;
                    p = offset;
                    comp = true;
                }
                else if(len == 0)
                {
                    // The terminating zero byte is part of the name at the original location, so
                    // pos moves past it.
                    if (!comp)
                    {
                        pos = p;
                    }
                }
                else
                {
                    // A label longer than the remaining data ends the name where it stands.
                    if (packet.Length < (p + len))
                    {
                        if (!comp)
                        {
                            pos = packet.Length;
                        }
                        break;
                    }
                    string name = new ASCIIEncoding().GetString(packet, p, len);
                    // Labels are joined with dots. No trailing dot is added.
                    if(domain_name == string.Empty)
                    {
                        domain_name = name;
                    }
                    else
                    {
                        domain_name = string.Format("{0}.{1}", domain_name, name);
                    }
                    p += len;
                    if (!comp)
                    {
                        pos = p;
                    }
                }

            } while (len != 0);

            // Returns the empty string when the first byte is the zero label or no label could be
            // read.
            return domain_name;
        }

        /// <summary>
        /// Parses each (source address, payload) pair into the holder list. Payloads that are
        /// shorter than 12 bytes, carry another ID or fail the flag check are ignored entirely.
        /// Holders already in ItemHolders are reused, so repeated calls merge into the same
        /// entries.
        /// </summary>
        private static void GetmDNSList(ref List<DNSRecordItemHolder> ItemHolders, List<KeyValuePair<IPAddress, byte[]>> receive_datas)
        {
            foreach (KeyValuePair<IPAddress, byte[]> decl in receive_datas)
            {
                if (12 <= decl.Value.Length)
                {
                    ushort id = (ushort)((decl.Value[0] & 0xFF00) | (decl.Value[1] & 0xFF));
                    // Only replies whose computed ID is zero go further, matching the zero ID that
                    // MakemDNSQueryPacket writes.
                    if (id == 0)
                    {
                        ushort flag = (ushort)(((decl.Value[2] & 0xFF) << 8) | (decl.Value[3] & 0xFF));
                        // Accepts only authoritative responses: QR set, standard opcode, AA set,
                        // and TC, RD, RA and Z clear. RCODE is not examined. For example, flags
                        // 0x8400 pass, while 0x8000 (no AA) or 0x8600 (truncated) are dropped.
                        if (((flag & DNS_QR_FIELD) == DNS_QR_1) &&
                            ((flag & DNS_OPCODE_FIELD) == DNS_OPCODE_0) &&
                            ((flag & DNS_AA_FIELD) == (1 << DNS_AA_SHIFT)) &&
                            ((flag & DNS_TC_FIELD) == (0 << DNS_TC_SHIFT)) &&
                            ((flag & DNS_RD_FIELD) == DNS_RD_0) &&
                            ((flag & DNS_RA_FIELD) == (0 << DNS_RA_SHIFT)) &&
                            ((flag & DNS_ZERO_FIELD) == 0))
                        {
                            ushort qdcount = (ushort)(((decl.Value[4] & 0xFF) << 8) | (decl.Value[5] & 0xFF));
                            ushort ancount = (ushort)(((decl.Value[6] & 0xFF) << 8) | (decl.Value[7] & 0xFF));
                            ushort nscount = (ushort)(((decl.Value[8] & 0xFF) << 8) | (decl.Value[9] & 0xFF));
                            ushort arcount = (ushort)(((decl.Value[10] & 0xFF) << 8) | (decl.Value[11] & 0xFF));

                            // Finds the holder for this source address, or creates one. A new
                            // holder is added before any record is read, so a reply with no usable
                            // records still adds an entry.
                            DNSRecordItemHolder targetItemHolder = new DNSRecordItemHolder();
                            targetItemHolder.address = null;
                            foreach (DNSRecordItemHolder itemHolder in ItemHolders)
                            {
                                if (itemHolder.address.Equals(decl.Key))
                                {
                                    targetItemHolder = itemHolder;
                                    break;
                                }
                            }
                            if (targetItemHolder.address == null)
                            {
                                targetItemHolder.address = decl.Key;
                                ItemHolders.Add(targetItemHolder);
                            }

                            // Records start right after the 12-byte header. p then moves strictly
                            // forward through the packet.
                            int p = 12;
                            // Questions echoed in the reply are skipped: a name plus 4 bytes of
                            // type and class each.
                            for (int count = 0; count < qdcount; count++)
                            {
                                string domain_name = GetDomainName(decl.Value, ref p);
                                // A question cut off before its type and class stops the question
                                // loop. Record parsing then continues from the current p.
                                if (decl.Value.Length < (p + 4))
                                {
                                    break;
                                }
                                ushort qtype = (ushort)(((decl.Value[p] & 0xFF) << 8) | (decl.Value[p + 1] & 0xFF));
                                p += 2;
                                ushort qclass = (ushort)(((decl.Value[p] & 0xFF) << 8) | (decl.Value[p + 1] & 0xFF));
                                p += 2;
                            }

                            // Answer, authority and additional records share one wire format, so
                            // all three sections are read in this single loop.
                            int count2 = ancount + nscount + arcount;
                            for (int count = 0; count < count2; count++)
                            {
                                string domain_name = GetDomainName(decl.Value, ref p);
                                // A record header after the name takes 10 bytes: type 2, class 2,
                                // TTL 4 and data length 2. If it is truncated, the rest of this
                                // packet is dropped.
                                if (decl.Value.Length < (p + 10))
                                {
                                    break;
                                }
                                ushort qtype = (ushort)(((decl.Value[p] & 0xFF) << 8) | (decl.Value[p + 1] & 0xFF));
                                p += 2;

                                ushort qclass = (ushort)(((decl.Value[p] & 0xFF) << 8) | (decl.Value[p + 1] & 0xFF));
                                p += 2;

                                uint ttl = (uint)(((decl.Value[p] & 0xFF) << 24) |
                                    ((decl.Value[p + 1] & 0xFF) << 16) |
                                    ((decl.Value[p + 2] & 0xFF) << 8) |
                                    ((decl.Value[p + 3] & 0xFF)));

                                p += 4;

                                // RDATA length, from 0 to 65535 bytes. AnalysisPacket checks it
                                // against the packet size.
                                int rlength = ((decl.Value[p] & 0xFF) << 8) | ((decl.Value[p + 1] & 0xFF));
                                p += 2;


                                // The record's owner name becomes the item's name. That name takes
                                // part in every Equals comparison.
                                DNSRecordItemBase? item = DNSRecordItemBase.AnalysisPacket(domain_name, qtype, decl.Value, p, rlength);
                                // p skips the RDATA whether or not an item came back, so
                                // unsupported or invalid records do not throw off the position of
                                // the next record.
                                p += rlength;
                                if ( item != null )
                                {
                                    // A linear scan through Equals rejects duplicates from
                                    // repeated or overlapping replies. TXT records without a UUID
                                    // never match and are always added.
                                    bool isAdd = false;
                                    foreach (DNSRecordItemBase add in targetItemHolder.ItemList)
                                    {
                                        if (add.Equals(item))
                                        {
                                            isAdd = true;
                                        }
                                    }

                                    if (!isAdd)
                                    {
                                        targetItemHolder.ItemList.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends one query for question_domain and blocks until replies are collected, merging them
        /// into items. Timeouts are in milliseconds. Returns -1 when no network interfaces are
        /// reported, -2 when a multicast-mode search is already running, and otherwise items.Count,
        /// which counts responders and includes entries that were already in the list. A failure to
        /// bind port 5353 in multicast mode is rethrown as a SocketException.
        /// </summary>
        public static int SearchmDNSInfo(string question_domain, ref List<DNSRecordItemHolder> items,
            int send_timeout = 2000, int reseach_time = 2000, bool unicast_response = false)
        {
            // Every sender in both modes shares this buffer.
            byte[] send_packet = new byte[1024];

            // mDNSlen is 0 when the encoded name does not fit in the 1024-byte buffer.
            int mDNSlen = MakemDNSQueryPacket(send_packet, question_domain, unicast_response);

            IPEndPoint mDNS_endpoint = new IPEndPoint(MDNS_ADDRESS_Ipv4, MDNS_PORT);

            NetworkInterface[]? ifs = NetworkInterface.GetAllNetworkInterfaces();
            if ((ifs == null) || (ifs.Length < 1))
            {
                return -1;
            }
            List<IPAddress> local_address_list = new List<IPAddress>();
            // Collects distinct IPv4 unicast addresses of interfaces that are up and not loopback.
            // The query goes out once per address.
            foreach (NetworkInterface nwInf in ifs)
            {
                if (nwInf.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    UnicastIPAddressInformationCollection? uniAddrInfoList = nwInf.GetIPProperties().UnicastAddresses;
                    if ((nwInf.OperationalStatus == OperationalStatus.Up) && (uniAddrInfoList != null))
                    {
                        foreach (UnicastIPAddressInformation addr in uniAddrInfoList)
                        {
                            if ((addr.Address.AddressFamily == AddressFamily.InterNetwork) && (!local_address_list.Contains(addr.Address)))
                            {
                                local_address_list.Add(addr.Address);
                            }
                        }
                    }
                }
            }

            // Unicast mode: each local address gets its own socket on an ephemeral port, which
            // both sends the query and receives replies. The searches run in parallel.
            if (unicast_response)
            {
                List<Task<List<KeyValuePair<IPAddress, byte[]>>>> tasks = new List<Task<List<KeyValuePair<IPAddress, byte[]>>>>();

                foreach (IPAddress addr in local_address_list)
                {
                    // Each task returns the raw (source address, payload) pairs it received. A
                    // task whose setup or send throws returns an empty list.
                    Task<List<KeyValuePair<IPAddress, byte[]>>> task = Task.Run(() =>
                    {
                        List<KeyValuePair<IPAddress, byte[]>> ans = new List<KeyValuePair<IPAddress, byte[]>>();

                        // Port 0 lets the system pick a free port. Replies with the unicast bit
                        // set come back to that port.
                        IPEndPoint local_endpoint = new IPEndPoint(addr, 0);

                        UdpClient sender = new UdpClient(AddressFamily.InterNetwork);
                        bool is_joined = false;
                        try
                        {
                            sender.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, send_timeout);
                            sender.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

                            // Binding to this address keeps each socket's traffic on one
                            // interface.
                            sender.Client.Bind(local_endpoint);

                            // Joins the group with the default interface. is_joined records that
                            // the join succeeded, so the catch block only drops a group that was
                            // actually joined.
                            sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(MDNS_ADDRESS_Ipv4));
                            is_joined = true;
                            sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);
                            sender.Send(send_packet, mDNSlen, mDNS_endpoint);
                        }
                        catch (SocketException)
                        {
                            // セキュリティソフトなどでブロックされていると送信エラーになるので停止させる
                            send_packet[0] = 0xFF;
                            // Only a group that was joined can be left; leaving another throws.
                            if (is_joined)
                            {
                                sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(MDNS_ADDRESS_Ipv4));
                            }
                            sender.Close();

                            return ans;
                        }

                        // Receive fills in this endpoint with each packet's sender, which becomes
                        // the holder key.
                        IPEndPoint receive_from_ep = new IPEndPoint(IPAddress.Any, MDNS_PORT);

                        // A receive waiting longer than reseach_time throws SocketException, which
                        // ends the loop.
                        sender.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, reseach_time);

                        // Times the whole receive window for this task.
                        Stopwatch timeout_timer = new Stopwatch();
                        timeout_timer.Start();
                        while (true)
                        {
                            try
                            {
                                byte[] packet = sender.Receive(ref receive_from_ep);
                                ans.Add(new KeyValuePair<IPAddress, byte[]>(receive_from_ep.Address, packet));

                                // The window is only checked after a packet arrives. Example with
                                // 2000 ms: a packet at 1900 ms keeps the loop going, and if
                                // nothing more comes, the timeout fires near 3900 ms; the first
                                // packet arriving after 2000 ms ends the loop right away.
                                if (reseach_time < timeout_timer.ElapsedMilliseconds)
                                {
                                    timeout_timer.Stop();
                                    break;
                                }
                            }
                            catch (SocketException)
                            {
                                // セキュリティソフトなどでブロックされていると受信にエラーが出るので、処理を抜ける
                                timeout_timer.Stop();
                                break;
                            }
                        }
                        sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(MDNS_ADDRESS_Ipv4));
                        sender.Close();

                        return ans;
                    });

                    tasks.Add(task);
                }

                // Waits for every per-address task. Results are merged in the order of
                // local_address_list, so a source seen on several interfaces fills one holder.
                foreach (List<KeyValuePair<IPAddress, byte[]>> receive_datas in Task.WhenAll(tasks).Result)
                {
                    GetmDNSList(ref items, receive_datas);
                }
            }
            else
            {
                // A second multicast-mode search during a running one returns at once and leaves
                // items untouched.
                if (IsMulticastWaiting)
                {
                    return -2;
                }
                // Set before binding, so a concurrent call that arrives during setup also gets -2.
                IsMulticastWaiting = true;

                UdpClient receiver = new UdpClient(AddressFamily.InterNetwork);
                receiver.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

                // 全アドレスのmDNSポートで受付
                try
                {
                    // The single receiver listens on port 5353 of every address. In mDNS, replies
                    // to a query sent from port 5353 go to the multicast group, so they arrive
                    // here.
                    receiver.Client.Bind(new IPEndPoint(IPAddress.Any, MDNS_PORT));
                }
                catch (SocketException)
                {
                    // The port is taken: the search ends here, and the next one may try again.
                    IsMulticastWaiting = false;
                    receiver.Close();
                    throw;
                }
                // As in unicast mode, a quiet period longer than reseach_time throws and ends the
                // receive loop.
                receiver.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, reseach_time);

                List<UdpClient> sender_list = new List<UdpClient>();
                // For each local address, the receiver joins the group on that interface and a
                // dedicated sender is prepared there.
                foreach (IPAddress addr in local_address_list)
                {
                    // 受信ソケットにマルチキャストグループに参加するように設定
                    try
                    {
                        // Selects the interface by address, then joins the group on the same
                        // address, so group traffic arriving on that interface reaches the
                        // receiver.
                        receiver.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, addr.GetAddressBytes());
                        receiver.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(MDNS_ADDRESS_Ipv4, addr));

                        // ローカルアドレスのmDNSポートを送信元UDPポートとして設定
                        IPEndPoint local_endpoint = new IPEndPoint(addr, MDNS_PORT);

                        // 送信用UDPClient (IPv4に対応したソケット)
                        UdpClient sender = new UdpClient(AddressFamily.InterNetwork);
                        sender.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, send_timeout);
                        sender.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

                        // 送信用UDPClientを送信元エンドポイントに割り当てる
                        sender.Client.Bind(local_endpoint);

                        // 送信ソケットにマルチキャストグループに参加するように設定
                        sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(MDNS_ADDRESS_Ipv4));
                        sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);

                        // A sender is kept only if every setup step for its address succeeded. If
                        // any step throws, that address gets no sender, though its group join on
                        // the receiver may already have happened.
                        sender_list.Add(sender);
                    }
                    catch (SocketException)
                    {
                        // A failing address is skipped and the rest of the search goes on.
                        continue;
                    }
                }

                // Started before any query is sent, so the window counts from just before the
                // first send.
                Stopwatch sw = new Stopwatch();
                sw.Start();

                // The receive loop starts before the sends, so replies that come back quickly are
                // already being waited for. It ends by the same rule as in unicast mode.
                Task<List<KeyValuePair<IPAddress, byte[]>>> task = Task.Run(() =>
                {
                    List<KeyValuePair<IPAddress, byte[]>> ans = new List<KeyValuePair<IPAddress, byte[]>>();

                    IPEndPoint receivefrom_ep = new IPEndPoint(IPAddress.Any, MDNS_PORT);
                    while (true)
                    {
                        try
                        {
                            byte[] packet = receiver.Receive(ref receivefrom_ep);
                            ans.Add(new KeyValuePair<IPAddress, byte[]>(receivefrom_ep.Address, packet));
                            // Checked only after a packet arrives. Silence longer than
                            // reseach_time ends the loop through the receive timeout instead.
                            if (reseach_time < sw.ElapsedMilliseconds)
                            {
                                sw.Stop();
                                break;
                            }
                        }
                        catch (SocketException)
                        {
                            sw.Stop();
                            break;
                        }
                    }

                    return ans;
                });

                // Each query is sent on its own task, which then drops the sender's group
                // membership and closes the sender. These tasks are not awaited; only the receive
                // task decides when the search ends.
                foreach (UdpClient sender in sender_list)
                {
                    Task.Run(() =>
                    {
                        try
                        {

                            sender.Send(send_packet, mDNSlen, mDNS_endpoint);
                        }
                        catch (SocketException)
                        {
                            // セキュリティソフトなどでブロックされていると送信エラーになるので停止させる
                            send_packet[0] = 0xFF;
                        }

                        // 送信元のマルチキャストグループからの受信を停止する
                        sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(MDNS_ADDRESS_Ipv4));
                        sender.Close();
                    });
                }

                // Blocks the caller until the receive loop ends.
                List<KeyValuePair<IPAddress, byte[]>> receive_datas = task.Result;

                // 送信元のマルチキャストグループから受信を停止する
                foreach (IPAddress addr in local_address_list)
                {
                    try
                    {
                        // Leaves the group once for each address joined in the setup loop.
                        // Addresses whose join failed throw here and are skipped.
                        receiver.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(MDNS_ADDRESS_Ipv4, addr));
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                }
                // The receiver closes only after the membership drops.
                receiver.Close();

                // All replies were collected by the single receiver, so they are parsed in one
                // pass.
                GetmDNSList(ref items, receive_datas);

                // Cleared only after parsing, so the next multicast-mode search can bind port 5353
                // again.
                IsMulticastWaiting = false;
            }

            // Counts holders, meaning distinct source addresses, including any already in items
            // before this call.
            return items.Count;
        }
    }
}

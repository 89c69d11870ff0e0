/*
 * Turns a device-ID string that arrives on the snmp or usb_deviceid protocol into a JObject with
 * format "deviceid", the arrival time and a params array of key/value entries. InterpreterCommand
 * splits the data on ';' into fields and each field on ':' into key and value. AddParams then
 * appends one entry per recognised key to the params array of that same JObject. The STATUS field
 * is decoded further by CreateStatusDict, which walks a run of id/length/payload records. Its
 * operating-state record is reduced to a single state name by Operatingstate2NowState, using a
 * fixed priority list. IsProcessingJob tests the same operating-state bits for printing or
 * cutting.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;

namespace BrivaVo.Library
{
    /// <summary>
    /// DeviceIDtoJSONの形式へ変換するクラス
    /// </summary>
    public class DeviceIDCommandInterpreter : CommandInterpreter
    {

        /// <summary>
        /// Returns null only for a null command or an unaccepted protocol; otherwise it always
        /// returns the envelope, even when no field is recognised.
        /// </summary>
        public override JObject InterpreterCommand(SocketCommand socket)
        {
            if (socket == null)
            {
                return null;
            }

            // A protocol other than the two accepted values, including a null one, fails both
            // comparisons and yields null.
            if (!Equals(socket.protcol, "snmp") && !Equals(socket.protcol, "usb_deviceid"))
            {
                return null;
            }

            // params starts empty and is filled in place by AddParams; time is copied as-is from
            // the command's arrival time.
            var item = new JObject
            {
                { "format", "deviceid" },
                { "params", new JArray() },
                { "time", socket.arrivalTime }
            };

            // Data that is not a string, including null, is skipped and params stays empty.
            // Example: "MFG:abc;MDL:X1;" splits into "MFG:abc", "MDL:X1" and "", and the empty
            // last piece becomes [""], whose key matches no case and is ignored. Keys are neither
            // trimmed nor case-folded, so " MDL:X1" or "mdl:X1" is ignored too.
            if( socket.data is string data)
            {
                foreach ( var value in data.Split(";"))
                {
                    // ref hands over the same JObject, so entries accumulate in its params array
                    // across fields.
                    AddParams(ref item, value.Split(':'));
                }
            }

            return item;
        }

        /// <summary>
        /// Appends at most one {key, value} entry per call, using the enum name as the output key
        /// rather than the raw field name. Unknown keys are dropped without error, and if params is
        /// missing or is not a JArray, the ?. skips the add.
        /// </summary>
        public void AddParams(ref JObject value, string[] keyValue)
        {
            if (value == null)
            {
                return;
            }

            if (keyValue == null || keyValue.Length <= 0)
            {
                return;
            }

            // Only the first element is the key and the value is always read from index 1. So
            // "VER:1:2" stores "1", and anything after a second ':' is dropped.
            string key = keyValue[0];

            switch (key)
            {
                case "MFG":      // 作成者
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.MFG.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "CMD":      // 機能/後述
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.CMD.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "MDL":      // モデル
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.MDL.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "DES":      // 記述
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.DES.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "CLASS":    // クラス
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.CLASS.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "VER":      // ファームウェアリビジョン/
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.VER.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "PANEL":    // PANEL
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.PANEL.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                // SID and SN both produce an SN entry, so a string holding both fields yields two
                // SN entries in params.
                case "SID":      // シリアル番号/SID要素は非推奨
                case "SN":       // SN組み込みプリンタの場合は必要ない (Not Used)
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.SN.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "MODE":     // 操作モード
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.MODE.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "FMI":      // 現在の故障
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.FMI.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "LASTEVENT": // 前回の故障
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.LASTEVENT.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "CAPABILITY": // 機能
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.CAPABILITY.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "NIF": // インターフェースID
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.NIF.ToString() }, 
                            { "value", keyValue[1] } });
                    break;
                case "STATUS":    // プリンタヘルス
                    // Unlike the other keys, STATUS stores a nested JObject whose properties come
                    // from the decoded status records.
                    var statusDict = CreateStatusDict(keyValue[1]);
                    var status = new JObject();
                    foreach( var pair in statusDict)
                    {
                        status.Add(pair.Key, pair.Value);
                    }
                    (value["params"] as JArray)?.Add(
                        new JObject { 
                            { "key", ParameterDeviceIDEnum.STATUS.ToString() }, 
                            { "value", status } });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decodes a concatenation of records, each made of a two-character id, a two-hex-digit
        /// length N and N payload characters. Example: "0002AB010820000000" first gives id "00",
        /// length 2 and payload "AB", so STATUSVERSION is "AB". It then gives id "01", length 8 and
        /// payload "20000000", parsed as 0x20000000, so OPERATINGSTATE is "536870912" and NOWSTATE
        /// is "READY".
        /// </summary>
        private Dictionary<string, string> CreateStatusDict(string strStatus)
        {
            var dict = new Dictionary<string, string>();
            int size = strStatus.Length;
            while (size > 0)
            {
                string id = strStatus.Substring(0, 2);
                // The length is hexadecimal, so "10" means 16 characters. It counts payload
                // characters only, which is why 4 is added for the id and length characters.
                byte status_size = byte.Parse(strStatus.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                // バイト変換誤りで例外発生
                if ((status_size + 4) > size)
                {
                    // A record that claims more characters than remain ends decoding; records
                    // decoded so far are kept and returned.
                    break;
                }
                string status_param = strStatus.Substring(4, status_size);

                switch (id)
                {
                    case "00":
                        // Version uses the indexer, so a later "00" record overwrites an earlier
                        // one. The other ids use TryAdd, so for them the first occurrence wins.
                        dict[ParameterDeviceIDEnum.STATUSVERSION.ToString()] = status_param;
                        break;
                    case "01":
                        {
                            // The payload is read as hexadecimal; the dictionary keeps its decimal
                            // text plus the name of the highest-priority set flag.
                            var tmp = uint.Parse(status_param, System.Globalization.NumberStyles.HexNumber);
                            dict.TryAdd(ParameterDeviceIDEnum.OPERATINGSTATE.ToString(), tmp.ToString());
                            dict.TryAdd(ParameterDeviceIDEnum.NOWSTATE.ToString(), Operatingstate2NowState(tmp));

                        }
                        break;
                    case "02":
                        dict.TryAdd(ParameterDeviceIDEnum.COMMCHANNELBUSY.ToString(), status_param);
                        break;
                    case "03":
                        dict.TryAdd(ParameterDeviceIDEnum.INKTYPE.ToString(), status_param);
                        break;
                    case "04":
                        dict.TryAdd(ParameterDeviceIDEnum.INKEMPTY.ToString(), status_param);
                        break;
                    case "05":
                        dict.TryAdd(ParameterDeviceIDEnum.INKCAPACITY.ToString(), status_param);
                        break;
                    case "06":
                        dict.TryAdd(ParameterDeviceIDEnum.INKREMAIN.ToString(), status_param);
                        break;
                    case "07":
                        dict.TryAdd(ParameterDeviceIDEnum.PRINTAREAWID_R2R.ToString(), status_param);
                        break;
                    case "08":
                        dict.TryAdd(ParameterDeviceIDEnum.HEATINGTEMPER.ToString(), status_param);
                        break;
                    case "09":
                        dict.TryAdd(ParameterDeviceIDEnum.HEATINGCONTROL.ToString(), status_param);
                        break;
                    case "0A":
                        dict.TryAdd(ParameterDeviceIDEnum.MEDIAREMAIN.ToString(), status_param);
                        break;
                    case "0B":
                        dict.TryAdd(ParameterDeviceIDEnum.PRINTAREALEN.ToString(), status_param);
                        break;
                    case "0C":
                        dict.TryAdd(ParameterDeviceIDEnum.PRINTAREAWID_FB.ToString(), status_param);
                        break;
                    // Unknown ids store nothing, but their characters are still consumed below, so
                    // decoding continues with the next record.
                    default:
                        break;
                }

                // Drops the record just handled; size is recomputed so the loop stops once the
                // string is used up.
                strStatus = strStatus.Remove(0, status_size + 4);
                size = strStatus.Length;
            }

            return dict;
        }

        /// <summary>
        /// プリンタステータス[OPERATINGSTATE]は、STATUS_OPERATINGSTATEで定義された状態フラグを、
        /// </summary>
        private static readonly List<uint> OpratingStateList = new List<uint>()
        {
            0x80000000u, // SECONDARY_POWER_OFF
            0x00040000u, // EMERGENCY_STOP
            0x00000800u, // STOP_BY_ERROR
            0x00020000u, // INK_NOT_READY
            0x00400000u, // STOP_BY_NO_CARTRIDGE
            0x00200000u, // STOP_BY_INK_EMPTY
            0x00001000u, // STOP_BY_WARNING
            0x00000001u, // MANUAL_CLEANING
            0x00004000u, // CLEANING
            0x00080000u, // SLEEPING
            0x00800000u, // MENU
            0x00010000u, // END_OF_MEDIA
            0x01000000u, // CANCELING
            0x00002000u, // STOP_BY_PRINT_NOT_READY
            0x00100000u, // STOP_BY_HEAD_HEIGHT
            0x02000000u, // PAUSE
            0x04000000u, // DRYING
            0x10000000u, // PRINTING
            0x08000000u, // CUTTING
            0x40000000u, // NOT_READY
            0x00008000u, // HEATER_READY
            0x20000000u, // READY
        };

        /// <summary>
        /// Gives a name for each flag in the priority list above. Every list entry has a key here,
        /// so the lookup in Operatingstate2NowState always finds one.
        /// </summary>
        private static readonly Dictionary<uint, string> OpratingNumber2OpratingID = new Dictionary<uint, string>()
        {
            {0x80000000u, "SECONDARY_POWER_OFF" },
            {0x00040000u, "EMERGENCY_STOP" },
            {0x00000800u, "STOP_BY_ERROR" },
            {0x00020000u, "INK_NOT_READY" },
            {0x00400000u, "STOP_BY_NO_CARTRIDGE" },
            {0x00200000u, "STOP_BY_INK_EMPTY" },
            {0x00001000u, "STOP_BY_WARNING" },
            {0x00000001u, "MANUAL_CLEANING" },
            {0x00004000u, "CLEANING" },
            {0x00080000u, "SLEEPING" },
            {0x00800000u, "MENU" },
            {0x00010000u, "END_OF_MEDIA" },
            {0x01000000u, "CANCELING" },
            {0x00002000u, "STOP_BY_PRINT_NOT_READY" },
            {0x00100000u, "STOP_BY_HEAD_HEIGHT" },
            {0x02000000u, "PAUSE" },
            {0x04000000u, "DRYING" },
            {0x10000000u, "PRINTING" },
            {0x08000000u, "CUTTING" },
            {0x40000000u, "NOT_READY" },
            {0x00008000u, "HEATER_READY" },
            {0x20000000u, "READY" },
        };

        /// <summary>
        /// Checks flags in list order and returns the name of the first one set, so list position
        /// is priority. Example: 0x30000000 has PRINTING (0x10000000) and READY (0x20000000) set;
        /// PRINTING comes earlier in the list and is returned. If no listed bit is set, including
        /// for 0, the result is "NOT_CONNECT".
        /// </summary>
        public static string Operatingstate2NowState(uint OPERATINGSTATE)
        {
            foreach( var status in OpratingStateList)
            {
                if( (OPERATINGSTATE & status) != 0)
                {
                    return OpratingNumber2OpratingID[status];
                }
            }

            return "NOT_CONNECT";
        }

        public static bool IsProcessingJob(uint OPERATINGSTATE)
        {
            // ジョブ処理中であるかどうか判定する
            // [STATUS_OPERATINGSTATE]に以下の状態であれば処理中である
            // [PRINTING]
            // [CUTTING]
            var filter = 0x10000000u | 0x08000000u;

            // Example: 0x20000000 (READY only) gives false, while 0x08000000 or 0x18000000 gives
            // true.
            return (OPERATINGSTATE & filter) != 0;
        }
    }
}

/*
 * Finds printers on the local network in two passes and builds a PrinterInfo for each one that
 * answers a device-ID query. An mDNS search runs first, and only records with enable set are kept;
 * then SNMPSearcher.GetIPList collects the addresses of SNMP responders. Every candidate is
 * queried in parallel through SearchPrinterInfo, which rejects IPL-mode devices, a missing model
 * or serial, and model names that are not one 'prefix-suffix' pair. PrinterInfo derives a DLL name
 * from the resulting machine id.
 */
using static BrivaVo.OfflineUtility.Models.PrinterSearch.mDNSSender;
using BrivaVo.OfflineUtility.Models.Constants;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace BrivaVo.OfflineUtility.Models.PrinterSearch
{
    /// <summary>
    /// プリンタ検索クラス
    /// </summary>
    public static class PrinterSearcher
    {
        /// <summary>
        /// プリンタを検索する
        /// </summary>
        /// <returns>見つかったプリンタのリスト</returns>
        public static async Task<List<PrinterInfo>> SearchPrinter()
        {
            // mdns検索を実行し、完了後にsnmp検索を実行する
            var searchmdnsTask = Task.Run(async () =>
            {
                // SearchmDNSInfo fills holders by reference, and the same list is passed in again
                // on each retry.
                List<DNSRecordItemHolder> holders = new List<DNSRecordItemHolder>();
                bool bResearch = false;
                do
                {
                    // A return of -2 repeats the search after 100 ms, for as long as -2 keeps
                    // coming back; any other return ends the loop.
                    if (mDNSSender.SearchmDNSInfo(mDNSSender.PRINTER_QNAME, ref holders, 2000, 2000, false) == -2)
                    {
                        bResearch = true;
                        await Task.Delay(100);
                    }
                    else
                    {
                        bResearch = false;
                    }
                }
                while (bResearch);

                List<RDGmDNSRecord> result = new List<RDGmDNSRecord>();
                foreach (DNSRecordItemHolder holder in holders)
                {
                    RDGmDNSRecord item = new RDGmDNSRecord(holder);
                    if (item.enable)
                    {
                        result.Add(item);
                    }
                }
                return result;
            });

            // mdns,snmp検索の取得を待つ
            var printers = await searchmdnsTask;
            // This starts only after the mDNS task has completed, so the two searches never
            // overlap.
            var ips = await SNMPSearcher.GetIPList();

            var tasks = new List<Task<PrinterInfo?>>();

            // mdnsから取得したプリンタ情報検索を行う
            foreach (var printer in printers)
            {
                // One task per mDNS record: its IPv4 addresses are tried in order and the first
                // that yields a PrinterInfo wins, while IPv6 addresses are skipped.
                tasks.Add(Task.Run(() =>
                {
                    foreach (var ipAddress in printer.ip_address_list)
                    {
                        if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (SearchPrinterInfo(ipAddress, out var printerInfo))
                            {
                                return printerInfo;
                            }
                        }
                    }
                    return null;
                }));
            }

            // snmpから取得したIPアドレスのプリンタ情報検索を行う
            foreach (var ipAddress in ips)
            {
                tasks.Add(Task.Run(() =>
                {
                    if (SearchPrinterInfo(ipAddress, out var printerInfo))
                    {
                        return printerInfo;
                    }
                    return null;
                }));
            }

            // Each task returns null when none of its addresses produced a printer.
            PrinterInfo?[] _allTasks = await Task.WhenAll(tasks);

            // Nulls are dropped but entries are not merged, so a printer found by both searches
            // appears twice.
            return (from printer in _allTasks where printer != null select printer).ToList()!;
        }

        /// <summary>
        /// プリンタ情報を取得する
        /// </summary>
        /// <param name="address">IPアドレス</param>
        /// <param name="printer">IPアドレスのプリンタ</param>
        /// <returns>取得結果 true:成功　false:失敗</returns>
        public static bool SearchPrinterInfo(IPAddress address, out PrinterInfo? printer)
        {
            // printer stays null on every false return.
            printer = null;
            var rdgdeviceIDValue = DeviceIDCommander.GetValue(address);
            if (rdgdeviceIDValue == null) { return false; }

            // プリンタの起動モードが IPL モードのため設定できない
            if (rdgdeviceIDValue.IsIPLMode()) { return false; }

            // 型名が空
            if (string.IsNullOrEmpty(rdgdeviceIDValue.ProductName())) { return false; }
            // シリアルナンバーが空
            if (string.IsNullOrEmpty(rdgdeviceIDValue.SerialNumber())) { return false; }

            // Requires exactly one '-' or '_' between two alphanumeric runs. 'LEF2-300' gives
            // model 'LEF2', while 'A-B-C' fails and the device is rejected.
            Match mdlMatch = Regex.Match(rdgdeviceIDValue.ProductName(), @"(?<model>^[a-zA-Z0-9]+)[-_]{1}[a-zA-Z0-9]+$");
            if (mdlMatch.Success == false) return false;

            // Example: product 'BN2-20' with serial 'X123' gives machine id 'BN2-20_X123'.
            var machineid = rdgdeviceIDValue.ProductName() + "_" + rdgdeviceIDValue.SerialNumber();
            var model = mdlMatch.Groups["model"].Value;
            var firmVersion = rdgdeviceIDValue.FirmwareVersion();

            printer = new PrinterInfo(machineid, model, address, firmVersion);
            return true;
        }

    }

    /// <summary>
    /// プリンタの情報
    /// </summary>
    public class PrinterInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineid">機械固有名称</param>
        /// <param name="model">モデル</param>
        /// <param name="address">IPアドレス</param>
        /// <param name="version">ファームウェアバージョン</param>
        public PrinterInfo(string machineid, string model, IPAddress address, string version)
        {
            Machineid = machineid;
            Version = version;
            Address = address;
            Model = model;
            // DllName is derived from machineid, not from model.
            DllName = Model2Dll(machineid);
        }

        /// <summary>
        /// 機械固有名称
        /// </summary>
        public string Machineid { get; }

        private string Model2Dll(string machineid)
        {
            // Takes the machine id without its last separator and segment, so 'BN2-20_X123' gives
            // 'BN2-20'. Any id that does not have exactly two separators leaves modeltype empty.
            var regex = new Regex(@"(?<modeltype>^[a-zA-Z0-9]+[-_]{1}[a-zA-Z0-9]+)[-_]{1}[a-zA-Z0-9]+$");
            var match = regex.Match(machineid);
            var modeltype = String.Empty;
            if (match.Success)
            {
                modeltype = match.Groups["modeltype"].Value;
            }

            // 機種名対応表
            var modelMap = new Dictionary<string, string>{
                { "BN2-20", "BN2" },
                { "BN2-20A", "BN2" },
            };
            var dllName = String.Empty;
            // Each key is tested as a case-insensitive substring. 'BN2-20A' contains both keys,
            // and both map to 'BN2.dll'; with no match the result is an empty string.
            foreach (var modelname in modelMap.Keys)
            {
                if (modeltype.Contains(modelname, StringComparison.OrdinalIgnoreCase))
                {
                    dllName = modelMap[modelname] + ".dll";
                }
            }
            return dllName;
        }

        /// <summary>
        /// DLLファイル名
        /// </summary>
        public string DllName { get; }

        /// <summary>
        /// モデル
        /// </summary>
        public string Model { get; }

        /// <summary>
        /// ファームウェアバージョン
        /// </summary>
        public string Version { get; }

        /// <summary>
        /// プリンタのIPアドレス
        /// </summary>
        public IPAddress Address { get; }
    }
}

/*
 * Lists printers found by an automatic network search so the user can pick one to check.
 * Initialize clears the list and starts AutoSearchDevice, which splits each result's machine id
 * into model and serial, replaces any row with the same pair, and then sets the progress message.
 * List edits and window changes go through delegates assigned by the view; each button opens
 * another window and then closes this one. Choosing a row enables the connection check, which
 * passes the selected DeviceInfo to the check window.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using BrivaVo.OfflineUtility.Properties;
using BrivaVo.OfflineUtility.Models.PrinterSearch;
using System.Text.RegularExpressions;

namespace BrivaVo.OfflineUtility.ViewModels
{
    class VmAutoSearchWindow:ViewModel
    {
        public Action CloseWindow { get; set; }
        public Action MinimizeWindow { get; set; }
        /// <summary>
        /// Supplied by the view; every call here uses the null-conditional operator, so an
        /// unassigned delegate skips the dialog.
        /// </summary>
        public Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> ShowMessageBox { get; set; }

        public Action ShowPrinterSearchWindow { get; set; }
        public Action<DeviceInfo> ShowCheckWindow { get; set; }

        /// <summary>
        /// List edits go through these view-supplied delegates; if they are unassigned, the search
        /// still runs but DeviceInfoList is left unchanged.
        /// </summary>
        public Action<ObservableCollection<DeviceInfo>, DeviceInfo> AddDeviceInfoList { get; set; }
        public Action<ObservableCollection<DeviceInfo>, DeviceInfo> RemoveDeviceInfoList { get; set; }
        public Action<ObservableCollection<DeviceInfo>> ClearDeviceInfoList { get; set; }


        public VmAutoSearchWindow()
        {
            //command
            this.SystemCommand = new DelegateCommand<object>(SystemCommandExecute);
            this.OnReturnButton = new DelegateCommand(InvokePrinterSearch);
            this.OnConnectionCheckButton = new DelegateCommand(InvokeConnectionCheck);

            // Shown until AutoSearchDevice finishes and replaces it with the found or not-found
            // text.
            ProgressMessage = Resources.SearchingDevice;
        }

        public void Initialize()
        {
            ClearDeviceInfoList?.Invoke(DeviceInfoList);

            this.ConnectionCheckEnable = false;
            // The returned task is not awaited, so Initialize returns while the search is still
            // running. ConnectionCheckEnable is reset first, so the button stays off until a row
            // is chosen.
            AutoSearchDevice();
        }

        private ObservableCollection<DeviceInfo> _deviceInfoList = new ObservableCollection<DeviceInfo>();
        private async Task AutoSearchDevice()
        {
            // Results are handled only after the whole search completes; nothing is listed while
            // it runs.
            var printerInfos = await PrinterSearcher.SearchPrinter();

            foreach (var printerinfo in printerInfos)
            {
                if (printerinfo is null)
                    continue;

                // Entries with no DllName are skipped, the same rule the manual search window
                // applies when it rejects a printer.
                if (string.IsNullOrEmpty(printerinfo.DllName))
                    continue;

                // The model is two alphanumeric runs joined by one '-' or '_', and the serial is
                // one more alphanumeric run after another separator. Example: "AB12-X3_0042" gives
                // model "AB12-X3" and serial "0042"; "AB12_0042" has too few separators, so it
                // fails and is skipped.
                var result = Regex.Match(printerinfo.Machineid, "(?<model>^[a-zA-Z0-9]+[-_]{1}[a-zA-Z0-9]+)[-_]{1}(?<serial>[a-zA-Z0-9]+)$");
                if (!result.Success)
                    continue;

                string printerModel = result.Groups["model"].Value;
                string printerSerial = result.Groups["serial"].Value;

                // ToList takes a snapshot, so removing matches below does not change the
                // collection while a LINQ query is still enumerating it.
                var sameMachineIdPrinterInfoList = this.DeviceInfoList.Where(
                    device => device.Model == printerModel && device.Serial == printerSerial).ToList();

                if (sameMachineIdPrinterInfoList.Count > 0)
                {
                    foreach (var sameMachineIdPrinterInfo in sameMachineIdPrinterInfoList)
                    {
                        RemoveDeviceInfoList?.Invoke(DeviceInfoList, sameMachineIdPrinterInfo);
                    }
                }
                // With the removal above, a model and serial pair reported twice ends up as a
                // single row carrying the last address seen.
                AddDeviceInfoList?.Invoke(DeviceInfoList, new DeviceInfo() { Model = printerModel, Serial = printerSerial, Address = printerinfo.Address });
            }

            // Decided from the final list, not from the number of search results, so skipped
            // entries do not count.
            if (DeviceInfoList.Count > 0)
            {
                ProgressMessage = Resources.FoundDevice;
            }
            else
            {
                ProgressMessage = Resources.NotFoundDevice;
            }

        }

        public DelegateCommand<object> SystemCommand { get; private set; }

        /// <summary>
        /// Only the strings "close" and "minimize" are acted on; other strings and non-string
        /// parameters are ignored.
        /// </summary>
        private void SystemCommandExecute(object x)
        {
            if (x is string str)
            {
                if (str.Equals("close"))
                    CloseWindow?.Invoke();
                if (str.Equals("minimize"))
                    MinimizeWindow?.Invoke();
            }
        }

        public DelegateCommand OnReturnButton { get; private set; }
        /// <summary>
        /// Shows the manual address entry window before closing this one.
        /// </summary>
        private void InvokePrinterSearch()
        {
            ShowPrinterSearchWindow?.Invoke();
            CloseWindow?.Invoke();
        }

        public DelegateCommand OnConnectionCheckButton { get; private set; }
        private void InvokeConnectionCheck()
        {
            // -1 is the starting index and means no row is selected; only the warning is shown.
            if (SelectedDeviceIndex < 0)
            {
                ShowMessageBox?.Invoke(Properties.Resources.NotSelectDevice, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Uses SelectedDevice as set by its binding; the index serves only as the
            // selected-or-not guard above.
            ShowCheckWindow?.Invoke(SelectedDevice);
            CloseWindow?.Invoke();
        }

        public ObservableCollection<DeviceInfo> DeviceInfoList
        {
            get => _deviceInfoList;
            set
            {
                _deviceInfoList = value;
                RaisePropertyChanged("DeviceInfoList");
            }
        }

        private int _selectedDeviceIndex = -1;
        public int SelectedDeviceIndex
        {
            get => _selectedDeviceIndex;
            set
            {
                _selectedDeviceIndex = value;
                RaisePropertyChanged("SelectedDeviceIndex");
                // This setter only ever enables the button; moving back to -1 leaves it on, and
                // the guard in InvokeConnectionCheck handles that case.
                if(value > -1)
                    ConnectionCheckEnable = true;
            }
        }

        /// <summary>
        /// Starts as an empty DeviceInfo rather than null.
        /// </summary>
        private DeviceInfo _selectedDevice = new DeviceInfo();
        public DeviceInfo SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                _selectedDevice = value;
                RaisePropertyChanged("SelectedDevice");
            }
        }

        private string _progressMessage = string.Empty;
        public string ProgressMessage
        {
            get => _progressMessage;
            set
            {
                _progressMessage = value;
                RaisePropertyChanged("ProgressMessage");
            }
        }

        private bool _connectionCheckEnable = false;
        public bool ConnectionCheckEnable
        {
            get => _connectionCheckEnable;
            set
            {
                _connectionCheckEnable = value;
                RaisePropertyChanged("ConnectionCheckEnable");
            }
        }
    }
}

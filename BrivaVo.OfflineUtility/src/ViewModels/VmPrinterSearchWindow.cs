/*
 * Lets the user type a printer address as four separate segments and check it. Each segment setter
 * rebuilds the dotted address and enables the check button only while that address parses.
 * Pressing the button queries the address through PrinterSearcher.SearchPrinterInfo and validates
 * the reply; on success it fills info and opens the check window. The auto search button switches
 * to the automatic search window instead. DeviceInfo, the record passed between these windows, is
 * declared at the end.
 */
using System;
using System.Net;
using BrivaVo.OfflineUtility.Properties;
using BrivaVo.OfflineUtility.Models.PrinterSearch;
using System.Windows;
using System.Text.RegularExpressions;

namespace BrivaVo.OfflineUtility.ViewModels
{
    class VmPrinterSearchWindow : ViewModel
    {
        public Action CloseWindow { get; set; }
        public Action MinimizeWindow { get; set; }
        public Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> ShowMessageBox { get; set; }

        public Action<DeviceInfo> ShowCheckWindow { get; set; }
        public Action ShowAutoSearchWindow { get; set; }

        /// <summary>
        /// A public field, so changing it raises no notification; each successful check replaces
        /// it, and it is then passed to the check window.
        /// </summary>
        public DeviceInfo info = new DeviceInfo();
        private string _selectedPrinterAddressFirstSegment = string.Empty;
        private string _selectedPrinterAddressSecondSegment = string.Empty;
        private string _selectedPrinterAddressThirdSegment = string.Empty;
        private string _selectedPrinterAddressLastSegment = string.Empty;

        /// <summary>
        /// Starts false, so the button stays off until the four segments form a parseable address.
        /// </summary>
        private bool _connectionCheckButtonEnable = false;

        public VmPrinterSearchWindow()
        {
            //command
            this.SystemCommand = new DelegateCommand<object>(SystemCommandExecute);
            this.OnAutoSearchButton = new DelegateCommand(InkvokeAutoSearch);
            this.OnConnectionCheckButton = new DelegateCommand(InvokeConnectionCheck);

            ConnectionCheckButtonEnable = false;
        }

        public void Initialize()
        {
        }

        public DelegateCommand<object> SystemCommand { get; private set; }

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

        public DelegateCommand OnAutoSearchButton { get; private set; }
        private void InkvokeAutoSearch()
        {
            ShowAutoSearchWindow?.Invoke();
            CloseWindow?.Invoke();
        }

        public DelegateCommand OnConnectionCheckButton { get; private set; }
        private void InvokeConnectionCheck()
        {
            if (CheckEthernetPrinterAsync())
            {
                ShowCheckWindow?.Invoke(info);
                CloseWindow?.Invoke();
            }
        }

        public string SelectedPrinterAddressFirstSegment
        {
            get => _selectedPrinterAddressFirstSegment;
            set
            {
                _selectedPrinterAddressFirstSegment = value;
                RaisePropertyChanged("SelectedPrinterAddressFirstSegment");
                ConnectionCheckButtonEnable = CheckParseIPAddress();
            }
        }

        public string SelectedPrinterAddressSecondSegment
        {
            get => _selectedPrinterAddressSecondSegment;
            set
            {
                _selectedPrinterAddressSecondSegment = value;
                RaisePropertyChanged("SelectedPrinterAddressSecondSegment");
                ConnectionCheckButtonEnable = CheckParseIPAddress();
            }
        }

        public string SelectedPrinterAddressThirdSegment
        {
            get => _selectedPrinterAddressThirdSegment;
            set
            {
                _selectedPrinterAddressThirdSegment = value;
                RaisePropertyChanged("SelectedPrinterAddressThirdSegment");
                ConnectionCheckButtonEnable = CheckParseIPAddress();
            }
        }

        public string SelectedPrinterAddressLastSegment
        {
            get => _selectedPrinterAddressLastSegment;
            set
            {
                _selectedPrinterAddressLastSegment = value;
                RaisePropertyChanged("SelectedPrinterAddressLastSegment");
                ConnectionCheckButtonEnable = CheckParseIPAddress();
            }
        }

        public bool ConnectionCheckButtonEnable
        {
            get => _connectionCheckButtonEnable;
            set
            {
                _connectionCheckButtonEnable = value;
                RaisePropertyChanged("ConnectionCheckButtonEnable");
            }
        }


        private bool CheckParseIPAddress()
        {
            // The parsed value is discarded; only whether the text parses matters.
            // CheckEthernetPrinterAsync rebuilds and parses the same string again.
            return IPAddress.TryParse($"{SelectedPrinterAddressFirstSegment}.{SelectedPrinterAddressSecondSegment}.{SelectedPrinterAddressThirdSegment}.{SelectedPrinterAddressLastSegment}", out _);
        }

        private bool CheckEthernetPrinterAsync()
        {
            var address = $"{SelectedPrinterAddressFirstSegment}.{SelectedPrinterAddressSecondSegment}.{SelectedPrinterAddressThirdSegment}.{SelectedPrinterAddressLastSegment}";

            IPAddress ipAddress;
            try
            {
                // Enabling the button already required TryParse to succeed on this text; a failure
                // here still shows the invalid-address warning and returns false.
                ipAddress = IPAddress.Parse(address);
            }
            catch
            {
                ShowMessageBox?.Invoke(Properties.Resources.InvalidIPAddress, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // Returns synchronously with its result in the out parameter; false shows the
            // not-found warning and stops.
            if (!PrinterSearcher.SearchPrinterInfo(ipAddress, out PrinterInfo printerinfo))
            {
                ShowMessageBox?.Invoke(Properties.Resources.PrinterNotFoundCheckConnection, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }


            if(printerinfo is null)
                throw new Exception("unexpected behavior");

            // An empty DllName counts as not compatible, the same rule the automatic search uses
            // to skip entries.
            if(string.IsNullOrEmpty(printerinfo.DllName))
            {
                ShowMessageBox?.Invoke(Properties.Resources.NonCompatibleModel, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }


            var result = Regex.Match(printerinfo.Machineid, "(?<model>^[a-zA-Z0-9]+[-_]{1}[a-zA-Z0-9]+)[-_]{1}(?<serial>[a-zA-Z0-9]+)$");
            // Uses the same machine id pattern as the automatic search; a mismatch returns false
            // without showing any message.
            if (!result.Success)
                return false;


            // Stores the address from the reply, not the typed one. On every failure path, info
            // keeps its previous value.
            this.info = new DeviceInfo() { Model = result.Groups["model"].Value, Serial = result.Groups["serial"].Value, Address = printerinfo.Address };
            return true;
        }
    }

    public class DeviceInfo
    {
        public string Model { get; set; } = string.Empty;
        public string Serial { get; set; } = string.Empty;
        /// <summary>
        /// Four zero bytes make an IPv4 address, so Address is never null on a new instance.
        /// </summary>
        public IPAddress Address { get; set; } = new IPAddress(new byte[4]);

        public DeviceInfo() { }
    }
}

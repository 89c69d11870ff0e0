/*
 * Shows the model and serial of one chosen printer. The user can go back to manual address entry,
 * taking the printer's address along, or confirm the printer. Confirming saves the address as the
 * user-scoped LastIPAddress setting, opens the main window and closes this one.
 */
using System;
using System.Net;
using BrivaVo.OfflineUtility.Properties;

namespace BrivaVo.OfflineUtility.ViewModels
{
    class VmCheckWindow:ViewModel
    {
        /// <summary>
        /// Kept only to pass along: to the search window on return, or into settings on OK.
        /// </summary>
        private IPAddress _printerIP;

        public Action CloseWindow { get; set; }
        public Action MinimizeWindow { get; set; }

        public Action<IPAddress> ShowPrinterSearchWindow { get; set; }
        public Action ShowMainWindow { get; set; }

        /// <summary>
        /// Values go straight into the backing members, so no change notification fires during
        /// construction.
        /// </summary>
        public VmCheckWindow(DeviceInfo info)
        {
            //command
            this.SystemCommand = new DelegateCommand<object>(SystemCommandExecute);
            this.OnReturnCommand = new DelegateCommand(InvokePrinterSearchWindow);
            this.OnOKCommand = new DelegateCommand(InvokeMainWindow);

            _printerModel = info.Model;
            _printerSerial = info.Serial;
            _printerIP = info.Address;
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

        public DelegateCommand OnReturnCommand { get; private set; }
        private void InvokePrinterSearchWindow()
        {
            ShowPrinterSearchWindow?.Invoke(_printerIP);
            CloseWindow?.Invoke();
        }


        public DelegateCommand OnOKCommand { get; private set; }
        private void InvokeMainWindow()
        {
            // Stored as text and persisted with Save before the main window is shown, so later
            // sessions can read it.
            Settings.Default.LastIPAddress = _printerIP.ToString();
            Settings.Default.Save();

            ShowMainWindow?.Invoke();
            CloseWindow?.Invoke();
        }

        /// <summary>
        /// The backing member is a private auto-property; PrinterModel wraps it and raises the
        /// notification.
        /// </summary>
        private string _printerModel { get; set; }
        public string PrinterModel
        {
            get => _printerModel;
            set
            {
                _printerModel = value;
                RaisePropertyChanged("PrinterModel");
            }
        }


        private string _printerSerial { get; set; }
        public string PrinterSerial
        {
            get => _printerSerial;
            set
            {
                _printerSerial = value;
                RaisePropertyChanged("PrinterSerial");
            }
        }
    }
}

/*
 * Drives the status window for one printer. The constructor keeps the model, serial and address
 * from a DeviceInfo. Initialize then builds the printer model and utility through PrinterInstance,
 * hands the utility control to the view, loads the machine image and subscribes to the printer's
 * property changes. From then on, Model_PropertyChanged maps DisplayStatus to a localized message
 * and ConnectionStatus to a glyph and brush through two lookup tables. If either instance cannot
 * be created, a warning is shown and the application shuts down once the user confirms it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Net;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using Ctlb = BrivaVo.CommonUtility;
using communon = BrivaVo.Common;
using BrivaVo.OfflineUtility.Properties;
using BrivaVo.Common;
using BrivaVo.OfflineUtility.Models;
using System.Windows.Media.Animation;
using static BrivaVo.OfflineUtility.ViewModels.VmMainWindow;


namespace BrivaVo.OfflineUtility.ViewModels
{
    public class VmMainWindow : ViewModel
    {
        private string _model;
        private string _serial;
        private System.Net.IPAddress _ipAddress;

        public Action StartUpUtility { get; set; }
        public Action<Ctlb.CommonUtilityControl> SetAppItem { get; set; }
        public Action CloseWindow { get; set; }
        public Action MinimizeWindow { get; set; }
        public Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult> ShowMessageBox { get; set; }

        private string _modelNamePattern = string.Empty;

        /// <summary>
        /// Status text lookup. The indexer used in Initialize and Model_PropertyChanged throws
        /// KeyNotFoundException for any status not listed here.
        /// </summary>
        private Dictionary<PrinterDisplayStatusEnum, string> DisplayStatusMessages = new Dictionary<PrinterDisplayStatusEnum, string>
        {
            {PrinterDisplayStatusEnum.Printing,Resources.StatusMessagePrinting },
            {PrinterDisplayStatusEnum.Cutting,Resources.StatusMessageCutting },
            {PrinterDisplayStatusEnum.Maintenance,Resources.StatusMessageMaintenance },
            {PrinterDisplayStatusEnum.Error, Resources.StatusMessageError },
            {PrinterDisplayStatusEnum.Standby,Resources.StatusMessageStandby},
            {PrinterDisplayStatusEnum.SubpowerOff,Resources.StatusMessageSubpowerOff },
            {PrinterDisplayStatusEnum.Unknown,Resources.StatusMessageUnknown },
        };

        /// <summary>
        /// Glyph and brush for each connection status. Unknown maps to an empty glyph on a
        /// transparent brush, the same as the starting icon.
        /// </summary>
        private Dictionary<PrinterConnectStatusEnum, IconData> IconDatas = new Dictionary<PrinterConnectStatusEnum, IconData>
        {
            {PrinterConnectStatusEnum.PC_Connect, new IconData("\xE7BA" ,new SolidColorBrush(Colors.Orange)) },
            {PrinterConnectStatusEnum.Printer_Connect,new IconData("\xE930" ,new SolidColorBrush(Colors.LimeGreen))},
            {PrinterConnectStatusEnum.Printer_NotConnect,new IconData("\xE783" ,new SolidColorBrush(Colors.LightGray))},
            {PrinterConnectStatusEnum.Unknown,new IconData("" ,new SolidColorBrush(Colors.Transparent))},
        };

        /// <summary>
        /// Starting icon. It changes only when the printer raises a ConnectionStatus change,
        /// because Initialize sets no icon.
        /// </summary>
        private IconData _currentIcon = new IconData(string.Empty, new SolidColorBrush(Colors.Transparent));

        private string _icon = string.Empty;
        private Brush _iconColor = new SolidColorBrush(Colors.Transparent);

        /// <summary>
        /// Constructor
        /// </summary>
        public VmMainWindow(DeviceInfo deviceInfo)
        {
            _model = deviceInfo.Model;
            _serial = deviceInfo.Serial;
            _ipAddress = deviceInfo.Address;

            //command
            this.SystemCommand = new DelegateCommand<object>(SystemCommandExecute);
        }

        public async void Initialize()
        {
            // Always joins with an underscore, whatever separator the machine id had: model
            // "AB12-X3" and serial "0042" give "AB12-X3_0042".
            Machineid = _model + "_" + _serial;

            //ip address
            IPAddress = CreateIPAddressStr(_ipAddress.ToString());

            //model, app
            if (PrinterInstance.CreatePrinterModel(_ipAddress, _model, _serial) &&
                PrinterInstance.CreateUtilityInstance() &&
                PrinterInstance.Utility is not null &&
                PrinterInstance.Printer is not null)
            {
                // Reached only when both creation calls returned true and both instances are
                // non-null. SetAppItem has no null check, so the view must assign it before
                // calling Initialize.
                SetAppItem.Invoke(PrinterInstance.Utility);

                //set machine image
                try
                {
                    // Throws when the printer supplies no image bytes or bytes that cannot be
                    // decoded; the catch then substitutes the bundled default picture.
                    MachineImage = BitmapFrame.Create(new MemoryStream(PrinterInstance.Printer.MachineImage));
                }
                catch
                {
                    var ms = new MemoryStream();
                    Resources.default_machine.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds after writing the PNG so that BitmapFrame.Create decodes from the
                    // first byte rather than from the end of the stream.
                    ms.Position = 0;
                    MachineImage = BitmapFrame.Create(ms);
                }

                //change property ie. status
                PrinterInstance.Printer.PropertyChanged -= Model_PropertyChanged;
                // Removing the handler first means that calling Initialize again does not attach
                // it twice.
                PrinterInstance.Printer.PropertyChanged += Model_PropertyChanged;

                // Seeds the message from the current status, since the handler reacts only to
                // later changes.
                Message = DisplayStatusMessages[PrinterInstance.Printer?.DisplayStatus ?? PrinterDisplayStatusEnum.Unknown];
            }
            else
            {
                // If ShowMessageBox is unassigned, the result is null, which is not OK, so the
                // application keeps running.
                if (ShowMessageBox?.Invoke(Resources.Warning_LoadApplicationMessage, Resources.Warning_LoadApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning) is MessageBoxResult.OK)
                {
                    Application.Current.Shutdown();
                }
            }
        }



        public DelegateCommand<object> SystemCommand { get; private set; }

        private void SystemCommandExecute(object x)
        {
            //close,minimize
            if (x is string str)
            {
                if (str.Equals("close"))
                    CloseWindow?.Invoke();
                if (str.Equals("minimize"))
                    MinimizeWindow?.Invoke();
            }
        }

        private string _machineid;
        public string Machineid
        {
            get => _machineid;
            set
            {
                _machineid = value;
                RaisePropertyChanged("Machineid");
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        private string _ipAddressStr;
        public string IPAddress
        {
            get => _ipAddressStr;
            set
            {
                _ipAddressStr = value;
                RaisePropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// Raises no notification of its own; setting it updates Icon and IconColor, which do, so
        /// bindings should target those two.
        /// </summary>
        public IconData CurrentIconData
        {
            get { return _currentIcon; }
            set
            {
                _currentIcon = value;
                Icon = value.IconString;
                IconColor = value.IconColor;
            }
        }

        public string Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }


        public Brush IconColor
        {
            get => _iconColor;
            set
            {
                _iconColor = value;
                RaisePropertyChanged("IconColor");
            }
        }

        private BitmapFrame _machineImage;
        public BitmapFrame MachineImage
        {
            get => _machineImage;
            set
            {
                _machineImage = value;
                RaisePropertyChanged("MachineImage");
            }
        }

        private string CreateIPAddressStr(string ipAddress)
        {
            return Resources.IP + " " + ipAddress;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from any other sender type are ignored, and so are all property names except
            // these two.
            if (sender is communon.PrinterModel model)
            {
                switch (e.PropertyName)
                {
                    case "DisplayStatus":
                        Message = DisplayStatusMessages[model.DisplayStatus];
                        break;
                    case "ConnectionStatus":
                        CurrentIconData = IconDatas[model.ConnectionStatus];
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Immutable pair of glyph text and brush, used by the connection-status table.
    /// </summary>
    public class IconData
    {
        public string IconString { get; private set; }
        public Brush IconColor { get; private set; }

        public IconData(string iconstring, Brush iconcolor)
        {
            IconString = iconstring;
            IconColor = iconcolor;
        }
    }
}

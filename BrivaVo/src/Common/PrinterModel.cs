using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Common
{
    /// <summary>
    /// A printer as the host program sees it: its port, parameters and status, and the requests
    /// it takes.
    /// </summary>
    public abstract class PrinterModel : NotificationObject
    {
        /// <summary>Where the printer is reached; empty until SetPort gives one.</summary>
        protected object Port = string.Empty;

        private PrinterConnectStatusEnum connectionStatus;
        private PrinterDisplayStatusEnum displayStatus;
        private PrinterConnectSettingsEnum connectionSettings;

        public PrinterModel(string machineID, Func<SocketCommand, bool> enqueue, ILocalResourceAccessor accessor, Func<JObject, Task<bool>> notificationFunc, Func<JObject, Task<JObject>> d2cInvokeFunc)
        {
            MachineID = machineID;
            Parameter.ParameterChanged += _ => UpdateDisplayStatus();
        }

        /// <summary>Model and serial joined by "_".</summary>
        public string MachineID { get; }

        public PrinterParameter Parameter { get; } = new PrinterParameter();

        /// <summary>Picture of the machine; null when the model has none.</summary>
        public byte[]? MachineImage { get; protected set; }

        public PrinterConnectStatusEnum ConnectionStatus
        {
            get => connectionStatus;
            set
            {
                if (connectionStatus == value)
                {
                    return;
                }
                connectionStatus = value;
                RaisePropertyChanged(nameof(ConnectionStatus));
            }
        }

        public PrinterDisplayStatusEnum DisplayStatus
        {
            get => displayStatus;
            protected set
            {
                if (displayStatus == value)
                {
                    return;
                }
                displayStatus = value;
                RaisePropertyChanged(nameof(DisplayStatus));
            }
        }

        /// <summary>Whether data may be sent on (D2C); Disabled until the host allows it.</summary>
        public PrinterConnectSettingsEnum ConnectionSettings
        {
            get => connectionSettings;
            set
            {
                if (connectionSettings == value)
                {
                    return;
                }
                connectionSettings = value;
                RaisePropertyChanged(nameof(ConnectionSettings));
            }
        }

        public abstract bool SetPort(object port);

        public abstract object GetPort();

        public abstract void ProcessSocketCommand(SocketCommand command);

        /// <summary>
        /// Takes a request; a model that has no handler for it refuses it with reason -1.
        /// </summary>
        public virtual bool Request(JObject json, Action<bool, JObject>? callback)
        {
            Task.Run(async () =>
            {
                await Task.Delay(1);
                callback?.Invoke(false, new JObject() { ["reason"] = -1 });
            });
            return false;
        }

        /// <summary>
        /// Works DisplayStatus out from the parameters; called after every parameter change.
        /// </summary>
        protected virtual void UpdateDisplayStatus()
        {
        }
    }
}

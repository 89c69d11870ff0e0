namespace BrivaVo.Common
{
    /// <summary>
    /// What the printer shows. The first seven are the distinct states; the other names are the
    /// library's own words for the nearest of them.
    /// </summary>
    public enum PrinterDisplayStatusEnum
    {
        Unknown = 0,
        Printing,
        Cutting,
        Maintenance,
        Error,
        Standby,
        SubpowerOff,

        Initialize = Unknown,
        Startup = Unknown,
        CONNECTING = Unknown,
        StartupWizard = Unknown,
        Ready = Standby,
        Busy = Maintenance,
        InitCutter = Maintenance,
        OFFLINE = SubpowerOff,
        CannotCommunication = Error,
    }

    /// <summary>
    /// State of the link to the printer. The first four are distinct; the others are aliases.
    /// </summary>
    public enum PrinterConnectStatusEnum
    {
        Unknown = 0,
        /// <summary>The PC is up but the last send to the printer failed.</summary>
        PC_Connect,
        Printer_Connect,
        Printer_NotConnect,

        Error = PC_Connect,
        Online = Printer_Connect,
        Connected = Printer_Connect,
        CONNECT = Printer_Connect,
        Offline = Printer_NotConnect,
        NotOpen = Printer_NotConnect,
        NotConnected = Printer_NotConnect,
        Disconnect = Printer_NotConnect,
    }

    /// <summary>
    /// Whether the printer's data may be sent on (D2C). Every "enabled" spelling is one value.
    /// </summary>
    public enum PrinterConnectSettingsEnum
    {
        Disabled = 0,
        Enabled = 1,

        ENABLE = Enabled,
        Online = Enabled,
        ONLINE = Enabled,
        IOT_USAGE_PERMITTED = Enabled,
        NETWORK_HOST_COMMUNICATION = Enabled,
        AUTO_CONNECT = Enabled,
        Direct = Enabled,
    }

    /// <summary>UI_STATE codes that the D2C functions test for.</summary>
    public enum EnumUiState : ushort
    {
        RUNNING = 7,
        EJECTION = 11,
    }

    /// <summary>UI_DETAIL flags.</summary>
    [Flags]
    public enum EnumUiDetailState : ushort
    {
        PRINTING = 0x0001,
        SUSPENDING = 0x0002,
    }

    /// <summary>
    /// Result reasons of UI command requests, apart from the printer's NACK reasons (0x01xx, 0xFFFF).
    /// </summary>
    public enum SocketResultEnum
    {
        SUCCESS = 0,
        FAILURE_INVALID_INPUT = -1,
        FAILURE_NOT_READY = -2,
        FAILURE_PRINTER_STATUS_ERROR = -3,
    }
}

/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for DeviceID.
    /// </summary>
    public enum ParameterDeviceIDEnum {
        /// <summary>
        /// Values are implicit from zero. The names stay short, spelled as they appear, and _R2R
        /// and _FB separate the two print-area width variants.
        /// </summary>
        MFG,
        CMD,
        MDL,
        DES,
        CLASS,
        VER,
        PANEL,
        SN,
        MODE,
        FMI,
        LASTEVENT,
        CAPABILITY,
        NIF,
        STATUS,
        SID,
        STATUSVERSION,
        OPERATINGSTATE,
        NOWSTATE,
        COMMCHANNELBUSY,
        INKTYPE,
        INKEMPTY,
        INKCAPACITY,
        INKREMAIN,
        PRINTAREAWID_R2R,
        HEATINGTEMPER,
        HEATINGCONTROL,
        MEDIAREMAIN,
        PRINTAREALEN,
        PRINTAREAWID_FB
    }

}

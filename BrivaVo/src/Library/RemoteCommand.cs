/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter command.
    /// </summary>
    public static class RemoteCommand {

        /// <summary>
        /// These are raw 16-bit command codes. Each one pairs by name with an OperationRemoteEnum
        /// member, and SUB_POWER_OFF/ON correspond to REQ_SUB_POWER_OFF/ON.
        /// </summary>
        public const ushort GET_STATUS = 0x01;
        public const ushort GET_SYSTEM_REPORT = 0x2C0;
        /// <summary>
        /// The service-mode get and set codes are adjacent values, 0x66A4 and 0x66A5.
        /// </summary>
        public const ushort GET_CERTIFY_SERVICEMODE = 0x66A4;
        public const ushort SUB_POWER_OFF = 0x274;
        public const ushort SUB_POWER_ON = 0x275;
        public const ushort UPDATE_MODE = 0x277;
        public const ushort RESTART = 0x279;
        public const ushort SET_CERTIFY_SERVICEMODE = 0x66A5;
    }

}

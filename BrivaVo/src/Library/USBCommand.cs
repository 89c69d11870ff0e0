/*
 * Ushort codes for four USB operations; REQ_SUB_POWER_OFF is 0x3F4, unlike
 * RemoteCommand.SUB_POWER_OFF at 0x274.
 */
namespace BrivaVo.Library
{

    /// <summary>
    /// Parameter command.
    /// </summary>
    public static class USBCommand
    {
        public const ushort GET_COMMAND_VERSION = 0x0002;
        public const ushort GET_FIRMWARE_VERSION = 0x0101;
        public const ushort GET_PRODUCT_SERIAL_NUMBER = 0x2030;
        public const ushort REQ_SUB_POWER_OFF = 0x3F4;
    }

}

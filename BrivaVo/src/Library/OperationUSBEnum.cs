/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library
{

    /// <summary>
    /// Operation item enum for USB.
    /// </summary>
    public enum OperationUSBEnum
    {
        /// <summary>
        /// Values are implicit from zero; each entry pairs by name with a code in USBCommand.
        /// </summary>
        GET_COMMAND_VERSION,
        GET_FIRMWARE_VERSION,
        GET_PRODUCT_SERIAL_NUMBER,
        REQ_SUB_POWER_OFF
    }

}

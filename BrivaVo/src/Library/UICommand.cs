/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter command.
    /// </summary>
    public static class UICommand {
        /// <summary>Notify to the command.</summary>
        public const byte CMD_TYPE_NOTIFY = 0x0;
        /// <summary>Request to the command.</summary>
        public const byte CMD_TYPE_REQ = 0x80;
        /// <summary>Acknowledge to the command.</summary>
        public const byte CMD_TYPE_ACK = 0x40;
        /// <summary>Negative acknowledge to the command.</summary>
        public const byte CMD_TYPE_NACK = 0x20;
        /// <summary>Get to the command.</summary>
        public const byte CMD_TYPE_GET = 0x10;
        /// <summary>Set to the command.</summary>
        public const byte CMD_TYPE_SET = 0x08;
    }
}

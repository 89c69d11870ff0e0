using System;
using System.Linq;

namespace BrivaVo.Library.Notification {
    /// <summary>
    /// Notification event.（Local -> Azure）
    /// </summary>
    /// <remarks>TYPE (the upper 2 hex digits) ＋SUB (the lower 4 hex digits).</remarks>
    public enum NOTIFY_TYPE:int
    {
        /// <summary>Failed</summary>
        FAILED = 0x0F_FF_FF,

        /// <summary>Remain-INK error.</summary>
        INK_EMPTY = 0x01_00_00,

        /// <summary>Lower limit of remain-INK.</summary>
        INK_REMAIN = 0x01_00_01,

        /// <summary>Valid period of ink has elapsed</summary>
        INK_EXPIRED = 0x01_00_02,

        /// <summary>Print start</summary>
        PRINT_START = 0x02_00_00,

        /// <summary>Print end</summary>
        PRINT_END = 0x02_00_01,

        /// <summary>Update was right to do.</summary>
        UPDATE_SUCCEED = 0x03_00_00,

        /// <summary>There is no need to update.</summary>
        UPDATE_NO_NEED_UPDATE = 0x03_00_01,

        /// <summary>There is no response from the printer.</summary>
        UPDATE_NO_PRINTER = 0x03_00_02,

        /// <summary>It is not a state that can be updated.</summary>
        UPDATE_PRINTER_STATE_ERROR = 0x03_00_03,

        /// <summary>Failed to acquire the firmware update file.</summary>
        UPDATE_FAILED_GET_FILE = 0x03_00_04,

        /// <summary>Firmware Writing failed.</summary>
        UPDATE_FAILED_UPDATE = 0x03_00_05,

        /// <summary>Writing timeout.</summary>
        UPDATE_UPDATE_TIMEOUT = 0x03_00_06,

        /// <summary>Otherwise.</summary>
        UPDATE_UNKNOWN = 0x03_00_FF,
    }

    /// <summary>
    /// Notification event keys on cloud.
    /// </summary>
    public enum NOTIFY_INVOKE_KEY {
        /// <summary>
        /// INVALID is the default value of this enum, zero, so a key left uninitialised reads as
        /// INVALID.
        /// </summary>
        INVALID,
        UPLOAD_FIRMWARE_UPDATE_RESULT,
    }

    /// <summary>
    /// Interface of external notification functions.
    /// </summary>
    public interface INotificationFunctions
    {
        /// <summary>
        /// Enable key yourself own it?
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True - own key. False - other keys.</returns>
        bool MatchNotificationKey(string key);

        /// <summary>
        /// Notify event occurrence.
        /// </summary>
        /// <param name="machineid">Machine ID.</param>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="dateTime">Notify time.</param>
        void ExecuteNotifyInvoker(string machineid, string key, object value, System.DateTimeOffset dateTime);
    }

}

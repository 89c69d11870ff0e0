using BrivaVo.Common;
using BrivaVo.Common.Interface;

namespace BrivaVo.Library.D2C {

    /// <summary>
    /// Interface D2C functions.
    /// </summary>
    public interface ID2CFunctions {
        /// <summary>
        /// Lists of does not automatically generate a constructor of a static class.
        /// Implementing this constructor.
        /// </summary>
        /// <param name="accessor">Local resource accessor.</param>
        /// <param name="connectionSetting">Printer connection information.</param>
        /// <returns>Non blocking waiting and end.</returns>
        System.Threading.Tasks.Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting);

        /// <summary>
        /// Enable key yourself own it?
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True - own key. False - other keys.</returns>
        bool Matchd2cKey(string key);

        /// <summary>
        /// When parameter changed does it work?
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="dateTime">Notify time.</param>
        /// <returns>Non blocking waiting and end.</returns>
        System.Threading.Tasks.Task ExexuteParameterChangeProcess(string key, object value, System.DateTimeOffset dateTime);

        /// <summary>
        /// Executes at the time of d2c message interval (hour).
        /// </summary>
        /// <returns>Non blocking waiting and end.</returns>
        System.Threading.Tasks.Task ExecutePeriodicProcess();

        /// <summary>
        /// Execute while the printer connection setting has been changed.
        /// </summary>
        /// <param name="connectionSetting">Printer connection information.</param>
        /// <returns>Non blocking waiting and end.</returns>
        System.Threading.Tasks.Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting);
    }

}

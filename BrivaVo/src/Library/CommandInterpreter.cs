using BrivaVo.Common;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Library
{
    /// <summary>
    /// コマンド解釈.
    /// </summary>
    public class CommandInterpreter
    {
        /// <summary>
        /// コマンド解釈.
        /// </summary>
        /// <param name="socket">受信データ.</param>
        /// <returns>解釈後のコマンド.</returns>
        public virtual JObject? InterpreterCommand(SocketCommand socket)
        {
            // Default returns null, meaning the command is not recognized here.
            return null;
        }
    }
}

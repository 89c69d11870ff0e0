using BrivaVo.Common;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Library
{
    /// <summary>
    /// コマンドGenerator.
    /// </summary>
    public class CommandGenerator
    {
        /// <summary>
        /// コマンド解釈.
        /// </summary>
        /// <param name="request">コマンド.</param>
        /// <returns>解釈後のコマンド.</returns>
        public virtual SocketCommand GenerateCommand(JObject request)
        {
            // Default returns null, which callers treat as "not handled by this generator".
            return null;
        }
    }
}

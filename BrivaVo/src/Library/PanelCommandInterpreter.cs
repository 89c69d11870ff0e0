/*
 * Wraps panel-protocol commands whose data is already a JObject, without changing that data, in an
 * envelope with format "panel".
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;

namespace BrivaVo.Library
{
    /// <summary>
    /// UnitToHostとHostToUnitの仕様書のデータを、JSONの形式へ変換するクラス
    /// </summary>
    public class PanelCommandInterpreter : CommandInterpreter
    {
        public override JObject InterpreterCommand(SocketCommand socket)
        {
            if (socket == null)
            {
                return null;
            }

            // A null command, another protocol, or panel data that is not a JObject all yield
            // null.
            if (Equals(socket.protcol, "panel"))
            {
                if (socket.data is JObject data)
                {
                    // interpreterだとかなり属性がわかりにくくなるので、JSONの形を続のままにしてます
                    return new JObject { { "format", "panel" }, { "data", data } };
                }
            }

            return null;
        }
    }
}

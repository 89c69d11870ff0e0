/*
 * Recognises received socket commands whose protocol is exactly "bulk" and wraps their JSON-object
 * data as { format: "bulk", data: ... }. Any other input, including null, yields null, so a caller
 * can try several interpreters in turn.
 */
using BrivaVo.Common;
using Newtonsoft.Json.Linq;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// Bulkコマンド解釈.
    /// </summary>
    public class BulkCommandInterpreter : CommandInterpreter
    {
        /// <summary>
        /// コマンド解釈.
        /// </summary>
        /// <param name="socket">受信データ.</param>
        /// <returns>解釈後のコマンド.</returns>
        public override JObject? InterpreterCommand(SocketCommand socket)
        {
            if ((socket is null))
            {
                return null;
            }

            if (object.Equals(socket.protcol, @"bulk"))
            {
                // Data of any type other than JObject, or null, is rejected rather than wrapped.
                if (socket.data is not JObject jsonCommand || jsonCommand is null)
                {
                    return null;
                }

                return new JObject() {
                    { "format", "bulk" },
                    { "data", jsonCommand },
                };
            }

            return null;
        }
    }
}

namespace BrivaVo.Common
{
    /// <summary>
    /// One command to or from the printer. An empty protcol means that no command was generated.
    /// </summary>
    public class SocketCommand
    {
        /// <summary>Protocol name ("uicommand", "remote", "deviceid", ...).</summary>
        public string protcol = "";

        /// <summary>Payload: byte[], JObject or JToken, as the protocol needs.</summary>
        public object data;

        /// <summary>Time the command arrived from the printer.</summary>
        public DateTimeOffset arrivalTime;
    }
}

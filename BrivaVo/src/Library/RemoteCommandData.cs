using Newtonsoft.Json;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// Printer制御用のTCP RemoteCommand定義
    /// </summary>
    public class RemoteCommandData
    {
        /// <summary>
        /// Printer 操作コマンド (STreams用)
        /// </summary>
        [JsonProperty("cmd")]
        public ushort Cmd { get; set; }

        /// <summary>
        /// Litble or Big
        /// True  = Litble endian
        /// False = Big endian
        /// </summary>
        [JsonProperty("isLittle")]
        public bool IsLittle { get; set; } = true;

        /// <summary>
        /// REQ || GET || SET
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// 引数（不定長）
        /// </summary>
        [JsonProperty("argument")]
        public byte[] Argument { get; set; } = Array.Empty<byte>();
    }

    /// <summary>
    /// Printer制御用のTCP RemoteCommand response用データ定義
    /// </summary>
    public class RemoteCommandResponse
    {
        /// <summary>
        /// Cmd
        /// 実行を要求したCommand ID
        /// </summary>
        [JsonProperty("cmd")]
        public ushort Cmd { get; set; }

        /// <summary>
        /// Result
        /// true  = Success
        /// false = Ng
        /// </summary>
        [JsonProperty("result")]
        public bool Result { get; set; } = true;

        /// <summary>
        /// REQ || GET || SET
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// 引数（不定長）
        /// </summary>
        [JsonProperty("argument")]
        public byte[] Argument { get; set; } = Array.Empty<byte>();
    }
}

/*
 * Decodes received uicommand socket commands into JSON result objects. InterpreterCommand splits a
 * byte packet into a 4-byte header and an argument block and passes both to the virtual
 * InterpreterUICommand, which subclasses extend after calling this version. The base version
 * records format, arrival time, packet kind and the trailing notify ID or NACK reason. The static
 * Get helpers read little-endian fields and default to zero, and SetOperation and AddParams write
 * into the shared result object.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;

namespace BrivaVo.Library {

	/// <summary>
	/// UIコマンド受信インタプリタクラス
	/// </summary>
	public class UICommandInterpreter: CommandInterpreter {

		/// <summary>
		/// コマンドメッセージ解釈
		/// </summary>
		/// <param name="socket">コマンド</param>
		/// <returns>解釈文字列</returns>
		public override JObject InterpreterCommand(SocketCommand socket) {
			// 引数チェック
			if (socket == null) {
				return null;
			}

			var protcol = socket.protcol;

			// 引数が"uicommand"、引数dataが存在する場合
			if (object.Equals(protcol, "uicommand")) {

				// A null socket, another protocol or data that is not a byte array all produce
				// null.
				var packet = socket.data as byte[];
				if (packet != null) {

					// パケット(UIコマンド)最小サイズ未満のため、処理終了
					if(packet.Length < 4) {
						return null;
					}

					// UIコマンドヘッダー部(4バイト)解釈
					var type = packet[0];
					var func = packet[1];
					// The role is read high byte first, unlike argument fields: bytes 04 09 give
					// 0x0409.
					var role = (ushort)((packet[2] << 8) | packet[3]);
					// 引数を解釈
					var argument = new byte[packet.Length - 4];
					// The argument is empty when the packet is exactly 4 bytes.
					System.Array.Copy(packet, 4, argument, 0, packet.Length - 4);
					return InterpreterUICommand(type, func, role, argument, socket.arrivalTime);
				}
			}
			return null;
		}

		/// <summary>
		/// UIコマンド受信インタプリタ
		/// </summary>
		/// <param name="type">コマンド種別</param>
		/// <param name="func">コマンド機能</param>
		/// <param name="role">コマンド役割</param>
		/// <param name="argument">通知引数</param>
		/// <param name="arrivalTime">受信日時</param>
		/// <returns>インタプリタ結果</returns>
		protected virtual JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, System.DateTimeOffset arrivalTime) {
			// Every result starts with an empty params array so later AddParams calls can append
			// to it.
			var js_obj = new JObject {
				{ "format", "uicommand" },
				{ "params", new JArray() },
				{ "time", arrivalTime },
			};
			// 通知パケットの場合
			if (type == 0) {
				// Type 0 is a notify whose last 4 bytes hold the last broadcast index, so a notify
				// argument under 4 bytes records only the type.
				js_obj.Add("type", "notify");
				// 最後の通知IDを取得する
				if (argument.Length < 4) {
					return js_obj;
				}
				(js_obj["params"] as JArray)?.Add(new JObject() {
					{ "key", ParameterCommonEnum.LAST_BROADCAST_INDEX.ToString() },
					{ "value", GetDwordParam(argument, argument.Length - 4) },
				});
			}
			// 応答パケットの場合
			else if ((type & 0x40) != 0) {
				// Bit 0x40 is tested before 0x20, so a type with both is labelled ack; a type
				// matching no branch gets no type field.
				js_obj.Add("type", "ack");
				js_obj.Add("operations", "");
			}
			// 確認応答パケットの場合
			else if ((type & 0x20) != 0) {
				// The NACK reason is the final little-endian word of the argument.
				js_obj.Add("type", "nack");
				js_obj.Add("operations", "");
				// 2バイト未満はNAKの理由を取得できない
				if (argument.Length < 2) {
					return js_obj;
				}
				(js_obj["params"] as JArray)?.Add(new JObject() {
					{ "key", "nack_reason" },
					{ "value", GetWordParam(argument, argument.Length - 2) },
				});
			}
			return js_obj;
		}

		/// <summary>
		/// UIコマンドからDWORD型引数を取得
		/// </summary>
		/// <param name="array">byte配列</param>
		/// <param name="start">開始位置</param>
		/// <returns>DWORD型引数</returns>
		protected static uint GetDwordParam(byte[] array, int start) {
			// Out-of-range reads return 0 instead of throwing, so missing fields read as zero;
			// bytes 78 56 34 12 give 0x12345678.
			if ((start < 0) || (array.Length < start + 4)) {
				return 0;
			}
			return (uint)(array[start++] | (array[start++] << 8) | (array[start++] << 16) | (array[start++] << 24));
		}

		/// <summary>
		/// UIコマンドからWORD型引数を取得
		/// </summary>
		/// <param name="array">byte配列</param>
		/// <param name="start">開始位置</param>
		/// <returns>WORD型引数</returns>
		protected static ushort GetWordParam(byte[] array, int start) {
			if ((start < 0) || (array.Length < start + 2)) {
				return 0;
			}
			// Bytes 34 12 give 0x1234.
			return (ushort)(array[start++] | (array[start++] << 8));
		}

		/// <summary>
		/// UIコマンドからBYTE型引数を取得
		/// </summary>
		/// <param name="array">byte配列</param>
		/// <param name="start">開始位置</param>
		/// <returns>BYTE型引数</returns>
		protected static byte GetByteParam(byte[] array, int start) {
			if ((start < 0) || (array.Length < start + 1)) {
				return 0;
			}
			return array[start++];
		}

		/// <summary>
		/// UIコマンドからBOOL型引数を取得
		/// </summary>
		/// <param name="array">byte配列</param>
		/// <param name="start">開始位置</param>
		/// <returns>BOOL型引数</returns>
		protected static bool GetBoolParam(byte[] array, int start) {
			if ((start < 0) || (array.Length < start + 1)) {
				return false;
			}
			return array[start++] != 0;
		}

		/// <summary>
		/// UIコマンドからSTRIG型引数を取得
		/// </summary>
		/// <param name="array">byte配列</param>
		/// <param name="start">開始位置</param>
		/// <returns>STRING型引数</returns>
		protected static string GetStringParam(byte[] array, int start) {
			if ((start < 0) || (array.Length < start + 1)) {
				return "";
			}
			// Decodes from start to the end of the array and drops trailing NUL padding, so the
			// string must be the final field.
			return System.Text.Encoding.UTF8.GetString(array, start, array.Length - start).TrimEnd('\0');
		}

		/// <summary>
		/// UIコマンド受信インタプリタ情報からoperationを設定
		/// </summary>
		/// <param name="value">UIコマンド受信インタプリタ情報(参照)</param>
		/// <param name="operationName">オペレーション</param>
		protected static void SetOperation(ref JObject value, string operationName) {
			// Overwrites any earlier operation, so the last call wins.
			value["operation"] = operationName;
		}

		/// <summary>
		/// UIコマンド受信インタプリタ情報に引数を設定する
		/// </summary>
		/// <param name="value">UIコマンド受信インタプリタ情報(参照)</param>
		/// <param name="paramKey">インタプリタで保存される値の識別キー</param>
		/// <param name="paramValue">インタプリタで保存される値</param>
		protected static void AddParams(ref JObject value, string paramKey, object paramValue) {
			// Each call appends a new {key, value} entry, so one key may appear many times. Arrays
			// of byte, ushort, uint or string become one bracketed string, so byte[]{1,2} gives
			// "[1][2]"; arrays of other element types add nothing.
			if (paramValue.GetType().IsArray) {
				// byte配列を設定の場合
				if (paramValue is byte [] byteParamValue) {
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", "[" + string.Join("][", System.Array.ConvertAll(byteParamValue, o => o.ToString())) + "]"},
					});
				}
				// ushort配列を設定の場合
				else if (paramValue is ushort[] ushortParamValue) {
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", "[" + string.Join("][", System.Array.ConvertAll(ushortParamValue, o => o.ToString())) + "]" },
					});
				}
				// uint配列を設定の場合
				else if (paramValue is uint[] uintParamValue) {
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", "[" + string.Join("][", System.Array.ConvertAll(uintParamValue, o => o.ToString())) + "]" },
					});
				}
				// string配列を設定の場合
				else if (paramValue is string[] stringParamValue) {
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", "[" + string.Join("][", System.Array.ConvertAll(stringParamValue, o => o.ToString())) + "]" },
					});
				}
			} else {
				// JTokenの場合
				if (paramValue is JToken jtoken) {
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", jtoken },
					});
				} else {
					// 値の場合
					(value["params"] as JArray)?.Add(new JObject() {
						{ "key", paramKey },
						{ "value", new JValue(paramValue) },
					});
				}
			}
		}

	}

}

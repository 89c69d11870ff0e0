/*
 * Turns a JSON operation request into a SocketCommand for the uicommand protocol and supplies
 * helpers that assemble the binary packet. GenerateCommand accepts only a UI_COMMAND object with a
 * "key" field, then defers to the virtual IsSupportedOperationUICommand and GenerateUICommand.
 * Here these return false and an empty uicommand command, so a derived class must override both to
 * produce anything. Packets start with MakePacket's 4-byte header, and the Add helpers then append
 * little-endian arguments, the byte order the interpreter's Get helpers read back.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Linq;
using System.Text;

namespace BrivaVo.Library {

	/// <summary>
	/// UIコマンド要求生成クラス
	/// </summary>
	public class UICommandGenerator: CommandGenerator {

		/// <summary>
		/// コマンドメッセージ生成
		/// </summary>
		/// <param name="request">コマンド</param>
		/// <returns>コマンド文字列</returns>
		public override SocketCommand GenerateCommand(JObject request) {
			// オペレーションJSONをパースする
			var operation = JsonParser.ToObject<CommandObjectModel>(request);
			// Every rejection returns null rather than throwing, so callers treat null as meaning
			// the request is not a UI command this generator builds.
			if (operation == null) {
				return null;
			}
			// パース対象がJSONコマンド以外の場合
			if (operation.Key != CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND) {
				return null;
			}
			var val = operation.Value;
			// 値が存在しないか
			if (val == null) {
				return null;
			}
			// キーがJSONに存在しないか
			if (val.ContainsKey("key") == false) {
				return null;
			}
			// The key token is converted to a plain string for the support check; the whole value
			// object is passed on as the argument source.
			var key = $"{val["key"]}";
			// 共通同期要求の場合
			if (IsSupportedOperationUICommand(key)) {
				return GenerateUICommand(key, val);
			}
			return null;
		}

		/// <summary>
		/// UIコマンド生成サポートチェック
		/// </summary>
		/// <param name="key">キー名</param>
		/// <returns>生成可能フラグ</returns>
		protected virtual bool IsSupportedOperationUICommand(string key) {
			// Returning false makes GenerateCommand yield null for every key until a subclass
			// lists the keys it handles.
			return false;
		}

		/// <summary>
		/// UIコマンド生成
		/// </summary>
		/// <param name="operation">オペレーション</param>
		/// <param name="argument">引数情報</param>
		/// <returns>コマンド文字列</returns>
		protected virtual SocketCommand GenerateUICommand(string operation, JObject argument) {
			// Carries only the protocol name; attaching packet bytes is left to an override.
			return new SocketCommand() {
				protcol = "uicommand",
			};
		}

		/// <summary>
		/// パケットを作成する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="type">コマンド種別</param>
		/// <param name="func">コマンド機能</param>
		/// <param name="role">コマンド役割</param>
		protected static void MakePacket(ref object packet, byte type, byte func , ushort role) {
			// The header is type, func, then the role high byte first, so role 0x0409 becomes 04
			// 09. This replaces whatever packet held, so it must be called before any Add helper.
			packet = new byte[] {
				type,
				func,
				(byte)((role & 0xFF00) >> 8),
				(byte)(role & 0x00FF),
			};
		}

		/// <summary>
		/// UIコマンドにDWORD型引数を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">DWORD型引数</param>
		protected static void AddDwordParam(ref object packet, uint param) {
			// Little-endian: 0x12345678 is appended as 78 56 34 12.
			var byte_param = new byte[] {
				(byte)((param & 0x000000FF)),
				(byte)((param & 0x0000FF00) >> 8),
				(byte)((param & 0x00FF0000) >> 16),
				(byte)((param & 0xFF000000) >> 24),
			};
			// A packet that is not a byte array, such as null before MakePacket, is left
			// unchanged; each append allocates a new array.
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにWORD型引数を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">WORD型引数</param>
		protected static void AddWordParam(ref object packet, ushort param) {
			var byte_param = new byte[] {
				(byte)((param & 0x00FF)),
				(byte)((param & 0xFF00) >> 8),
			};
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにBYTE型引数を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">BYTE型引数</param>
		protected static void AddByteParam(ref object packet, byte param) {
			var byte_param = new byte[] {
				(byte)(param),
			};
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにBOOL型引数を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">BOOL型引数</param>
		protected static void AddBoolParam(ref object packet, bool param) {
			var byte_param = new byte[] {
				(byte)(param ? 0x01 : 0x00),
			};
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにSTRING型引数を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">STRING型引数</param>
		protected static void AddStringParam(ref object packet, string param) {
			// Written with no length prefix or terminator; GetStringParam reads to the end of the
			// packet, so a string is only split off correctly as the last argument.
			var byte_param = Encoding.UTF8.GetBytes(param);
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにDWORD型引数配列を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">DWORD型引数配列</param>
		protected static void AddDwordArrayParam(ref object packet, uint[] param) {
			// Elements are packed back to back with no count, so the receiver must know the length
			// from the role.
			var byte_param = new byte[param.Length * 4];
			for (var i = 0; i < param.Length; i++) {
				byte_param[i * 4] = (byte)((param[i] & 0x000000FF));
				byte_param[i * 4 + 1] = (byte)((param[i] & 0x0000FF00) >> 8);
				byte_param[i * 4 + 2] = (byte)((param[i] & 0x00FF0000) >> 16);
				byte_param[i * 4 + 3] = (byte)((param[i] & 0xFF000000) >> 24);
			}
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにWORD型引数配列を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">WORD型引数配列</param>
		protected static void AddWordArrayParam(ref object packet, ushort[] param) {
			var byte_param = new byte[param.Length * 2];
			for (var i = 0; i < param.Length; i++) {
				byte_param[i * 2] = (byte)((param[i] & 0x00FF));
				byte_param[i * 2 + 1] = (byte)((param[i] & 0xFF00) >> 8);
			}
			if (packet is byte[] bpk) {
				packet = bpk.Concat(byte_param).ToArray();
			}
		}

		/// <summary>
		/// UIコマンドにBYTE型引数配列を追加する
		/// </summary>
		/// <param name="packet">作業用パケットオブジェクト参照</param>
		/// <param name="param">BYTE型引数配列</param>
		protected static void AddByteArrayParam(ref object packet, byte [] param) {
			if (packet is byte[] bpk) {
				packet = bpk.Concat(param).ToArray();
			}
		}
	}

}

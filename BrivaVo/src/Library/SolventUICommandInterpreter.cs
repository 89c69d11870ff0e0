/*
 * Extends the base UI command decoding for the two-liquid solvent dryer. The base class builds the
 * result object from the packet header; this override then strips the trailing notify ID or NACK
 * reason from the argument and, for function 0x01 or 0x04, hands the rest to one of two private
 * interpreters. Both fill the same JObject through SetOperation and AddParams. Bit 0x10 of the
 * command type selects a GET operation name, type 0 or bit 0x40 appends parameter values, and in
 * the solvent interpreter a type with 0x08 set and 0x80 clear selects a SET name. A type carrying
 * several of these bits can both name an operation and add values in one pass.
 */
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace BrivaVo.Library {

	/// <summary>
	/// 2液型UIコマンド受信インタプリタクラス
	/// </summary>
	public class SolventUICommandInterpreter : UICommandInterpreter {

		/// <summary>
		/// 2液型UIコマンド受信インタプリタクラスのコンストラクタ
		/// </summary>
		public SolventUICommandInterpreter() {
		}

		/// <summary>
		/// UIコマンド受信インタプリタ
		/// </summary>
		/// <param name="type">コマンド種別</param>
		/// <param name="func">コマンド機能</param>
		/// <param name="role">コマンド役割</param>
		/// <param name="argument">通知引数</param>
		/// <param name="arrivalTime">受信時刻</param>
		/// <returns>インタプリタ結果</returns>
		protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, System.DateTimeOffset arrivalTime) {
			// Starting from the base result keeps its format, type, time and trailing-field
			// entries; the solvent interpreters only add an operation name and further params to
			// it.
			var value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
			if (value == null) {
				return value;
			}
			// The base class read its trailing fields from the end of the full argument, so they
			// are cut off here before field offsets are applied. Type 0 drops the last 4 bytes and
			// a type with bit 0x20 drops the last 2; a notify with 9 argument bytes leaves size 5.
			// A type with only bit 0x40 keeps the whole argument.
			var size = argument.Length;
			// 応答・確認応答パケットは通知IDを除外する
			if (type == 0) {
				size -= 4;
			} else if ((type & 0x20) != 0) {
				size -= 2;
			}
			// Copying only the first size bytes makes the private interpreters' size checks
			// measure the payload alone.
			var params_argument = new byte[size];
			System.Array.Copy(argument, 0, params_argument, 0, size);
			// 共通コマンド受信処理
			if (func == 0x01) {
				InterpreterCommonUICommand(ref value, type, role, params_argument, arrivalTime, size);
			}
			// 2液型機能コマンド受信処理
			if (func == 0x04) {
				InterpreterSolventUICommand(ref value, type, role, params_argument, arrivalTime, size);
			}
			// For any other func value the result carries only the fields the base class set.
			return value;
		}

		/// <summary>
		/// 共通UIコマンド受信インタプリタ
		/// </summary>
		/// <param name="value">インタプリタ結果</param>
		/// <param name="type">コマンド種別</param>
		/// <param name="role">コマンド役割</param>
		/// <param name="argument">通知引数</param>
		/// <param name="arrivalTime">受信時刻</param>
		/// <param name="size">通知引数サイズ</param>
		private void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, System.DateTimeOffset arrivalTime, int size) {
			if (value == null) {
				return;
			}
			// コマンド種別が、"応答"か"取得(1回)"の場合、システム状態シートの内容はコマンドごとに個別値と見なす
			if ((type & 0x10) != 0) {
				// Role 0x0409 carries a little-endian notify ID word at offset 0 and a system
				// state ID word at offset 2; a payload under 4 bytes names no operation.
				if ((role == 0x0409) && (4 <= size)) {
					// 通知ID
					ushort nid = GetWordParam(argument, 0);
					// システム状態IDの内容を元に通知IDの内容が一致するかを確認する
					ushort id = GetWordParam(argument, 2);
					// Each listed state ID maps to an operation whose trailing _ID becomes the
					// notify ID as four upper-case hex digits: nid 0x0005 with id 0x0423 yields
					// GET_PRESET_SETTING_COMMAND_DRYING_TIME_0005.
					switch (id) {
					case 0x0421:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_FEED_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					case 0x0422:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_PREHEATING_TYPE_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					case 0x0423:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_DRYING_TIME_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					case 0x0424:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_POWER_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					case 0x0425:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_OPTION_HEATER_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					case 0x0426:
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_BLOWER_FAN_ID.ToString(), "_ID$", $"_{nid:X4}"));
						break;
					default:
						// ヒーター設定コマンドの場合
						if (0x0400 <= id && id <= 0x0420) {
							ushort no = (ushort)(id - 0x0400);
							SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_PRESET_SETTING_COMMAND_HEATER_SETTING_NO_ID.ToString(), "_NO_ID$", $"_{no:X4}_{nid:X4}"));
						}
						break;
					}
				}
			}
			//全てのコマンド種別で、"通知"または"取得(繰返)"の場合、システム状態シートの内容を追加する
			if ((type == 0) || ((type & 0x40) != 0)) {
				// Same layout as above, but the word at offset 0 becomes a decimal key and the
				// value starts at offset 4, with a width that depends on the state ID. Only 4
				// bytes are checked, so a missing value reads back as 0 or false from the Get
				// helpers.
				if ((role == 0x0409) && (4 <= size)) {
					// システム状態ID
					ushort id = GetWordParam(argument, 2);
					ushort data = GetWordParam(argument, 0);
					switch (id) {
					case 0x0421:
						// Example: payload 05 00 21 04 01 adds PRESET_SETTING_DRYING_FEED with
						// value {"5": true}.
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_DRYING_FEED.ToString(), new JObject() { { $"{data}", GetBoolParam(argument, 4) } });
						break;
					case 0x0422:
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_PREHEATING_TYPE.ToString(), new JObject() { { $"{data}", GetByteParam(argument, 4) } });
						break;
					case 0x0423:
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_DRYING_TIME.ToString(), new JObject() { { $"{data}", GetDwordParam(argument, 4) } });
						break;
					case 0x0424:
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_HEATER_POWER.ToString(), new JObject() { { $"{data}", GetBoolParam(argument, 4) } });
						break;
					case 0x0425:
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_OPTION_HEATER.ToString(), new JObject() { { $"{data}", GetBoolParam(argument, 4) } });
						break;
					case 0x0426:
						AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_BLOWER_FAN.ToString(), new JObject() { { $"{data}", GetBoolParam(argument, 4) } });
						break;
					default:
						// ヒーター設定コマンドの場合
						if (0x0400 <= id && id <= 0x0420) {
							ushort no = (ushort)(id - 0x0400);
							// Heater settings nest twice, first by the offset-0 word and then by
							// the heater number in decimal: id 0x0402, data 3 and value word 150
							// give {"3": {"2": 150}}.
							AddParams(ref value, ParameterSolventEnum.PRESET_SETTING_HEATER_SETTING.ToString(), new JObject() { { $"{data}", new JObject() { { $"{no}", GetWordParam(argument, 4) } } } });
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// 2液型機能UIコマンド受信インタプリタ
		/// </summary>
		/// <param name="value">インタプリタ結果</param>
		/// <param name="type">コマンド種別</param>
		/// <param name="role">コマンド役割</param>
		/// <param name="argument">通知引数</param>
		/// <param name="arrivalTime">受信時刻</param>
		/// <param name="size">通知引数サイズ</param>
		private void InterpreterSolventUICommand(ref JObject value, byte type, ushort role, byte[] argument, System.DateTimeOffset arrivalTime, int size) {
			if (value == null) {
				return;
			}
			// コマンド種別が、"応答"または"取得(1回)"の場合、システム状態シート(2液乾燥固有)の内容はコマンドごとに固有値と見なす
			if ((type & 0x10) != 0) {
				switch (role) {
				case 0x0100:
					if (2 > size) {
						break;
					}
					// Example: payload 02 00 names GET_HEATER_STATUS_COMMAND_0002.
					ushort no = GetWordParam(argument, 0);
					SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_HEATER_STATUS_COMMAND_HEATER.ToString(), "_HEATER$", $"_{no:X4}"));
					break;
				case 0x0200:
					SetOperation(ref value, OperationSolventEnum.GET_HEATER_SET_COMMAND.ToString());
					break;
				case 0x0400:
					SetOperation(ref value, OperationSolventEnum.GET_PREHEATING_TYPE_COMMAND.ToString());
					break;
				case 0x0401:
					SetOperation(ref value, OperationSolventEnum.GET_OPTION_HEATER_COMMAND.ToString());
					break;
				case 0x0402:
					SetOperation(ref value, OperationSolventEnum.GET_BLOWER_FAN_COMMAND.ToString());
					break;
				case 0x0403:
					if (1 > size) {
						break;
					}
					byte type_dtc = GetByteParam(argument, 0);
					// The type byte is formatted as two hex digits, so 0x01 gives
					// GET_DRYING_TIME_COMMAND_01.
					SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_DRYING_TIME_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type_dtc:X2}"));
					break;
				case 0x0404:
					if (2 > size) {
						break;
					}
					ushort no_hsc = GetWordParam(argument, 0);
					SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_HEATER_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{no_hsc:X4}"));
					break;
				case 0x0405:
					SetOperation(ref value, OperationSolventEnum.GET_HEATER_POWER_COMMAND.ToString());
					break;
				case 0x0406:
					if (1 > size) {
						break;
					}
					byte type_dfc = GetByteParam(argument, 0);
					SetOperation(ref value, Regex.Replace(OperationSolventEnum.GET_DRYING_FEED_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type_dfc:X2}"));
					break;
				case 0x0407:
					SetOperation(ref value, OperationSolventEnum.GET_PREHEATING_TEMPERATURE_COMMAND.ToString());
					break;
				}
			}
			// コマンド種別が、"要求"で最後の処理の場合、システム状態シート(2液乾燥固有)の内容はコマンドごとに固有値と見なす
			else {
				// Only request types with bit 0x08 set and bit 0x80 clear are named; other types
				// without bit 0x10 get no operation name here.
				if (((type & 0x08) != 0) && ((type & 0x80) == 0)) {
					switch (role) {
					case 0x0400:
						SetOperation(ref value, OperationSolventEnum.SET_PREHEATING_TYPE_COMMAND.ToString());
						break;
					case 0x0401:
						SetOperation(ref value, OperationSolventEnum.SET_OPTION_HEATER_COMMAND.ToString());
						break;
					case 0x0402:
						SetOperation(ref value, OperationSolventEnum.SET_BLOWER_FAN_COMMAND.ToString());
						break;
					case 0x0403:
						if (1 > size) {
							break;
						}
						byte type_dtc = GetByteParam(argument, 0);
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.SET_DRYING_TIME_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type_dtc:X2}"));
						break;
					case 0x0404:
						// Unlike role 0x0403, the plain name is set first and only overwritten
						// when the 2-byte heater number is present, so a short payload still
						// yields SET_HEATER_SETTING_COMMAND_HEATER.
						SetOperation(ref value, OperationSolventEnum.SET_HEATER_SETTING_COMMAND_HEATER.ToString());
						if (2 > size) {
							break;
						}
						ushort no_hsc = GetWordParam(argument, 0);
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.SET_HEATER_SETTING_COMMAND_HEATER.ToString(), "_HEATER$", $"_{no_hsc:X4}"));
						break;
					case 0x0405:
						SetOperation(ref value, OperationSolventEnum.SET_HEATER_POWER_COMMAND.ToString());
						break;
					case 0x0406:
						// Same fallback: a missing type byte leaves SET_DRYING_FEED_COMMAND_TYPE
						// without a suffix.
						SetOperation(ref value, OperationSolventEnum.SET_DRYING_FEED_COMMAND_TYPE.ToString());
						if (1 > size) {
							break;
						}
						byte type_dfc = GetByteParam(argument, 0);
						SetOperation(ref value, Regex.Replace(OperationSolventEnum.SET_DRYING_FEED_COMMAND_TYPE.ToString(), "_TYPE$", $"_{type_dfc:X2}"));
						break;
					case 0x0407:
						SetOperation(ref value, OperationSolventEnum.SET_PREHEATING_TEMPERATURE_COMMAND.ToString());
						break;
					}
				}
			}
			// コマンド種別が、"通知"または"取得(繰返)"の場合、システム状態シート(2液乾燥固有)の内容を追加する
			if ((type == 0) || ((type & 0x40) != 0)) {
				// Values are recorded only when the payload length matches the role's layout
				// exactly, except heater status, which takes any number of whole 6-byte records.
				switch (role) {
				case 0x0000:
				case 0x0100:
					// サイズ確認
					if (6 > size) {
						break;
					}
					// Each record is heater ID, status and current temperature as little-endian
					// words. i < size - 5 admits a record only if all 6 bytes fit: with size 14,
					// records start at 0 and 6 and the last 2 bytes are ignored. Every record adds
					// two separate params entries keyed by the decimal heater ID.
					for (int i = 0; i < size - 5; i += 6) {
						ushort id = GetWordParam(argument, i);
						AddParams(ref value, ParameterSolventEnum.HEATER_STATUS.ToString(), new JObject() { { $"{id}", GetWordParam(argument, i + 2) } });
						AddParams(ref value, ParameterSolventEnum.HEATER_CURRENT_TEMP.ToString(), new JObject() { { $"{id}", GetWordParam(argument, i + 4) } });
					}
					break;
				case 0x0200:
					if (2 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.HEATER_TYPE.ToString(), GetWordParam(argument, 0));
					break;
				case 0x0400:
					if (1 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.PREHEATING_TYPE.ToString(), GetByteParam(argument, 0));
					break;
				case 0x0401:
					if (1 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.OPTION_HEATER.ToString(), GetBoolParam(argument, 0));
					break;
				case 0x0402:
					if (1 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.BLOWER_FAN.ToString(), GetBoolParam(argument, 0));
					break;
				case 0x0403:
					if (5 != size) {
						break;
					}
					byte id_dtc = GetByteParam(argument, 0);
					// A type byte followed by a 4-byte little-endian time, stored as {type: time}.
					AddParams(ref value, ParameterSolventEnum.DRYING_TIME.ToString(), new JObject() { { $"{id_dtc}", GetDwordParam(argument, 1) } });
					break;
				case 0x0404:
					if (4 != size) {
						break;
					}
					ushort no_hsc = GetWordParam(argument, 0);
					// Heater number then target temperature, stored as {number: temperature}.
					AddParams(ref value, ParameterSolventEnum.HEATER_TARGET_TEMP.ToString(), new JObject() { { $"{no_hsc}", GetWordParam(argument, 2) } });
					break;
				case 0x0405:
					if (1 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.HEATER_POWER.ToString(), GetBoolParam(argument, 0));
					break;
				case 0x0406:
					if (2 != size) {
						break;
					}
					byte id_dfc = GetByteParam(argument, 0);
					AddParams(ref value, ParameterSolventEnum.DRYING_FEED.ToString(), new JObject() { { $"{id_dfc}", GetBoolParam(argument, 1) } });
					break;
				case 0x0407:
					if (2 != size) {
						break;
					}
					AddParams(ref value, ParameterSolventEnum.PREHEATING_TEMPERATURE.ToString(), GetWordParam(argument, 0));
					break;
				}
			}
		}
	}

}

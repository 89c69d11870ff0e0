/*
 * Turns a decoded UI command into a JObject that describes the operation and parameters for a BD
 * printer. The override first lets the base interpreter build the result. It then trims the
 * argument to its parameter bytes according to the type bits and dispatches on func: 0x01 goes to
 * the common handler, 0x80 goes to the BD-specific handler, and any other func returns the base
 * result unchanged. Both handlers edit the same JObject through ref, renaming its operation with
 * SetOperation and appending values with AddParams. Several type-bit tests inside each handler are
 * independent, so one command can both be renamed and gain parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using BrivaVo.Library;

namespace BrivaVo.BD
{
	/// <summary>
	/// BDプリンタ用のUIコマンド解析クラス
	/// </summary>
    public class BDUICommandInterpreter : UICommandInterpreter
    {
		public BDUICommandInterpreter() : base() { }
		protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
		{
			// オペレーション、パラメータ、サブパラメータ
			JObject value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
			// A null result from the base interpreter is passed straight back, so neither handler
			// runs.
			if (null == value) return value;

			// 引数の総サイズ
			int size = argument.Length;

			// Type 0x00 loses its last four bytes and any type with bit 0x20 loses its last two,
			// leaving only parameter bytes. For example, type 0x00 with a 12-byte argument leaves
			// size 8, and type 0x21 with 6 bytes leaves 4.
			if (0x00 == type)
			{
				size -= 4;
			}
			else if (0 != (type & 0x20))
			{
				size -= 2;
			}

			// パラメータ部分のみを格納
			byte[] arg = new byte[size];
			// Copies from the start, so the dropped bytes are always the trailing ones; from here
			// on the copied array's length equals size.
			Array.Copy(argument, 0, arg, 0, size);

			if (0x01 == func)
			{
				// size is passed alongside the trimmed array, and the handlers compare it against
				// each layout before reading offsets.
				InterpreterCommonUICommand(ref value, type, role, arg, arrivalTime, size);
			}
			else if(0x80 == func)
			{
				InterpreterBDUICommand(ref value, type, role, arg, arrivalTime, size);
			}

			return value;
		}

		/// <summary>
		/// Handles func 0x01 commands. It refines the operation name for a few request roles and,
		/// for notification-style types, decodes maintenance warnings, mechanical sensor flags and
		/// preset reflection intensity into parameters.
		/// </summary>
		private void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
		{
			if (null == value) return;


			// 型が「要求」であり、MFG向けでプリセットの反射光の要求の場合
			if (0 != (type & 0x10)
				&& 0x0409 == role )
			{
				// The preset word at offset 0 and the marker word at offset 2 need four bytes;
				// shorter arguments keep the base operation.
				if (0x04 <= size)
				{
					ushort preset = GetWordParam(argument, 0);

					// Only the marker 0x8000 triggers the rename. The trailing "_ID" is replaced
					// by the preset in four upper-case hex digits, so preset 0x0012 gives
					// GET_PRESET_SETTING_REFLECTION_INTENSITY_0012.
					if (0x8000 == GetWordParam(argument, 2))
					{

						//オペレーションを置換
						SetOperation(ref value, Regex.Replace(OperationBDEnum.GET_PRESET_SETTING_REFLECTION_INTENSITY_ID.ToString(), "_ID$", $"_{preset:X4}"));
					}
				}
			}

			// ロールが基本操作である場合
			if (0 != (type & 0x80))
			{
				switch (role)
				{
					case 0x0304:
						{
							// Only the word at offset 0 is read, though at least three bytes are
							// required. Codes not listed below leave the base operation unchanged.
							if (3 <= size)
							{
								// MFGモードならオペレーションを置換する
								switch (GetWordParam(argument, 0))
								{
									case 0x8006:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_EUV5_WPR.ToString());
										break;

									case 0x8007:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_EUV5_WGL.ToString());
										break;

									case 0x8026:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_EUV5_WPR.ToString());
										break;

									case 0x8027:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_EUV5_WGL.ToString());
										break;

									case 0x8046:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_EUV5_WPR.ToString());
										break;

									case 0x8047:
										SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_EUV5_WGL.ToString());
										break;

	                                case 0x8061:
	                                    SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_FELT.ToString());
	                                    break;
	                                case 0x8062:
	                                    SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_CAPTOP.ToString());
	                                    break;
	                                case 0x8064:
	                                    SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_ROTARY.ToString());
	                                    break;
	                                case 0x8068:
	                                    SetOperation(ref value, OperationBDEnum.REQ_MAINTENANCE_SEQUENCE_COMMAND_UVLAMP_MANUAL_CLEANING.ToString());
	                                    break;
								}
							}
						}
						break;

					// テストパターン
					case 0x0305:
						{
							// MFGモードならオペレーションを置換する
							if (8 <= size)
							{
								uint ArMarker = GetDwordParam(argument, 0);

								// The four-byte value at offset 0 must equal 0xFF exactly;
								// although eight bytes are required, the other four are not
								// inspected.
								if (0xFF == ArMarker)
								{
									SetOperation(ref value, OperationBDEnum.REQ_TEST_PATTERN_COMMAND_AR_MARKER.ToString());
								}
							}
						}
						break;

					default:
						break;
				}
			}

			// 型が「要求」もしくは「応答」でケース「MFG」もしくは「通知変更」もしくは「外部ハード要求+要求」もしくは「外部ハード要求+応答」
			if (0 == type || 0 != (type & 0x40))
			{
				// Runs for type 0x00 or any type with bit 0x40, independently of the two blocks
				// above.
				switch (role)
				{
					// メンテナンスケースの要求と応答
					case 0x0001:
					// メンテナンスケースの通知の変更
					case 0x0101:
						{
							if (0 > size) return;

							// Each byte is treated as a warning code, so byte position does not
							// matter and duplicates have no extra effect.
							List<byte> maintenanceStatus = argument.ToList();
							if (size < maintenanceStatus.Count)
							{
								maintenanceStatus.RemoveRange(size, maintenanceStatus.Count - size);
							}

							// Each flag is true when its code appears anywhere in the list. For
							// example, bytes {4, 9} set the felt-replacement and UV-lamp
							// manual-cleaning warnings and leave the other four false.
							AddParams(ref value, ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_FELT.ToString(), maintenanceStatus.Contains((byte)4));
							AddParams(ref value, ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_CAPTOP.ToString(), maintenanceStatus.Contains((byte)5));
							AddParams(ref value, ParameterBDEnum.B_WARNING_EXPIRED_INK.ToString(), maintenanceStatus.Contains((byte)6));
							AddParams(ref value, ParameterBDEnum.B_WARNING_INK_SHAKE.ToString(), maintenanceStatus.Contains((byte)7));
							AddParams(ref value, ParameterBDEnum.B_WARNING_TIME_FOR_FORCE_MANUAL_CL.ToString(), maintenanceStatus.Contains((byte)8));
							AddParams(ref value, ParameterBDEnum.B_WARNING_TIME_FOR_UVLAMP_MANUAL_CL.ToString(), maintenanceStatus.Contains((byte)9));
						}
						break;

					// 装置センサーの要求と応答
					case 0x0004:
					// 装置センサーの通知の変更
					case 0x0104:
						{
							// Exactly two four-byte words are required; any other length returns
							// without adding parameters.
							if (sizeof(uint) * 2 != size) return;

							//受け取った意味のない情報、UP/DOWN位置状態
							GetDwordParam(argument, 0);
							// The second word holds the sensor bits: 0x01 front cover open, 0x20
							// drain bottle present and 0x08 head refresher present. So 0x29 sets
							// all three true, and 0x00 sets all three false.
							uint mechanicalSensorStatus = GetDwordParam(argument, sizeof(uint));

							AddParams(ref value, ParameterBDEnum.B_SENSOR_OPEN_FRONT_COVER.ToString(), 
								(0 != (mechanicalSensorStatus & 0x01)));
							
							AddParams(ref value, ParameterBDEnum.B_SENSOR_DRAIN_BOTTLE_EXIST.ToString(),
								(0 != (mechanicalSensorStatus & 0x20)));

							AddParams(ref value, ParameterBDEnum.B_SENSOR_HEAD_REFRESHER_EXIST.ToString(),
								(0 != (mechanicalSensorStatus & 0x08)));
						}
						break;

					// MFG通知
					case 0x0409:
						{
							if (4 > size) return;

							ushort preset = GetWordParam(argument, 0);

							// The byte at offset 4 is stored under the preset number in decimal,
							// so preset 0x0012 becomes key "18", while the request path above
							// writes the preset in hex in the operation name.
							if (0x8000 == GetWordParam(argument, 2))
							{
								AddParams(ref value, ParameterBDEnum.PRESET_SETTING_REFLECTION_INTENSITY.ToString(),
									new JObject(new JProperty(preset.ToString(), GetByteParam(argument, sizeof(uint)))));
							}
						}
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// BD専用コマンドを解析する
		/// </summary>
		private void InterpreterBDUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
		{
			// Returns early for a null result. The three type tests below form an else-if chain
			// checked in the order 0x10, 0x80, 0x08, so a type with several of these bits is
			// handled only by the first match. The notification block after them is tested
			// separately and can add parameters as well.
			if (null == value) return;
			
			// 型が「情報」であるならepsonでは「取得」
			if (0 != (type & 0x10))
			{ 
				switch (role)
				{
					// 次回定期クリーニングカウントダウン開始までの残時間(履歴情報メンテナンスから取得した情報で更新されるステータスのため、取得コマンドならBDから通知する)
					case 0x0101:
						{
							// The interpolated enum value yields the same member name as ToString
							// does in the other cases.
							SetOperation(ref value, $"{OperationBDEnum.GET_REMAININGTIME_FOR_PERIODIC_CL_COMMAND}");
						}
						break;

					case 0x0202:
						{
							SetOperation(ref value, OperationBDEnum.GET_FLUSHING_POSITION_ADJUST_COMMAND.ToString());
						}
						break;

                    case 0x0203:
                        {
                            SetOperation(ref value, OperationBDEnum.GET_INKMODE_IN_TUBE_COMMAND.ToString());
                        }
                        break;

                    case 0x0400:
						{
							SetOperation(ref value, OperationBDEnum.GET_SLEEP_ENABLE_COMMAND.ToString());
						}
						break;

					case 0x0401:
						{
							SetOperation(ref value, OperationBDEnum.GET_DEODORIZER_MODE_COMMAND.ToString());
						}
						break;

					case 0x0402:
						{
							if (1 <= size)
							{
								byte phase = GetByteParam(argument, 0);
								// The trailing "_PHASE" is replaced by the phase byte in two hex
								// digits, so phase 3 yields GET_DEODORIZER_DUTY_COMMAND_03. With
								// no argument byte, the base operation stays.
								SetOperation(ref value, Regex.Replace(OperationBDEnum.GET_DEODORIZER_DUTY_COMMAND_PHASE.ToString(), "_PHASE$", $"_{phase:X2}"));
							}
						}
						break;

					case 0x0403:
						{
							SetOperation(ref value, OperationBDEnum.GET_REFLECTION_INTENSITY_COMMAND.ToString());
						}
						break;

					case 0x0404:
						{
							SetOperation(ref value, OperationBDEnum.GET_NOZZLE_CHECK_PRINT_DIRECTION_COMMAND.ToString());
						}
						break;

                    case 0x0405:
                        SetOperation(ref value, OperationBDEnum.GET_HEAD_RANK_COMMAND.ToString());
                        break;

                    case 0x0407:
						{
							SetOperation(ref value, OperationBDEnum.GET_INITIAL_ADJUSTED_COMMAND.ToString());
						}
						break;

					case 0x0408:
						{
							SetOperation(ref value, OperationBDEnum.GET_DEODORIZER_SUSPEND_ENABLE_COMMAND.ToString());
						}
						break;

					case 0x0409:
						{
							SetOperation(ref value, OperationBDEnum.GET_DEODORIZER_SUSPEND_TIME_COMMAND.ToString());
						}
						break;

					case 0x040A:
						{
							SetOperation(ref value, OperationBDEnum.GET_USE_CLEANING_UNIT_COMMAND.ToString());
						}
						break;



					case 0x0500:
						{
							if (sizeof(short) <= size)
							{
								// Selector 0 picks the suction pump and 1 the circulation pump.
								// Any other value, or fewer than two bytes, leaves the operation
								// unchanged.
								switch (GetWordParam(argument, 0))
								{
									case 0x0000:
										SetOperation(ref value, OperationBDEnum.GET_PUMP_TURN_COUNT_COMMAND_SUCTION.ToString());
										break;

									case 0x0001:
										SetOperation(ref value, OperationBDEnum.GET_PUMP_TURN_COUNT_COMMAND_CIRCULATION.ToString());
										break;
								}
							}
						}
						break;

					case 0x0501:
						{
							SetOperation(ref value, OperationBDEnum.GET_FELT_WIPING_COUNT_COMMAND.ToString());
						}
						break;

					case 0x0502:
						{
							SetOperation(ref value, OperationBDEnum.GET_REPLACE_FELT_COUNT_COMMAND.ToString());
						}
						break;
					case 0x0503:
						{
							SetOperation(ref value, OperationBDEnum.GET_CLEANING_COUNT_FROM_MANUAL_CLEANING_COMMAND.ToString());
						}
						break;

					case 0x0504:
						{
							SetOperation(ref value, OperationBDEnum.GET_UV_LAMP_MANUAL_CLEANING_COUNT_COMMAND.ToString());
						}
						break;

					case 0x0505:
						{
							if (sizeof(short) <= size)
							{
								ushort id = GetWordParam(argument, 0);
								// The pattern has no end anchor, so every "_ID" in the name is
								// replaced. In this name that is only the suffix, giving
								// GET_UV_LAMP_TURN_ON_COUNT_COMMAND_0003 for id 3.
								SetOperation(ref value, Regex.Replace(OperationBDEnum.GET_UV_LAMP_TURN_ON_COUNT_COMMAND_ID.ToString(), "_ID", $"_{id:X4}"));
							}
						}
						break;

					default:
						break;
				}
			}
			
			// 型が「要求」であるならepsonでは「コマンド発行」
			else if (0 != (type & 0x80))
			{
				// Reached only when bit 0x10 is clear and bit 0x80 is set.
				switch (role)
				{
					case 0x0300:
						SetOperation(ref value, $"{OperationBDEnum.REQ_CLEAR_INK_SHAKE_COMMAND}");
						break;
					
					case 0x0301:
						SetOperation(ref value, OperationBDEnum.REQ_ADJUST_MOVE_CURSOR_COMMAND.ToString());
						break;
					
					case 0x0302:
						{
							if (sizeof(byte) <= size)
							{
								byte command = GetByteParam(argument, 0);
								// Byte 0 selects start (0), end (1) or cancel (2) of the
								// cleaning-unit position adjustment; other values keep the base
								// operation.
								switch (command)
								{
									case 0:
										SetOperation(ref value, OperationBDEnum.REQ_CLEANING_UNIT_POS_ADJUST_COMMAND_START.ToString());
										break;
									
									case 1:
										SetOperation(ref value, OperationBDEnum.REQ_CLEANING_UNIT_POS_ADJUST_COMMAND_END.ToString());
										break;

									case 2:
										SetOperation(ref value, OperationBDEnum.REQ_CLEANING_UNIT_POS_ADJUST_COMMAND_CANCEL.ToString());
										break;

									default:
										break;
								}
							}
						}
						break;

					case 0x0303:
						{
							if (sizeof(byte) <= size)
							{
								// Same start/end/cancel mapping as role 0x0302, applied to the
								// marker position adjustment.
								switch (GetByteParam(argument, 0))
								{
									case 0:
										SetOperation(ref value, OperationBDEnum.REQ_MARKER_POS_ADJUST_COMMAND_START.ToString());
										break;
									
									case 1:
										SetOperation(ref value, OperationBDEnum.REQ_MARKER_POS_ADJUST_COMMAND_END.ToString());
										break;

									case 2:
										SetOperation(ref value, OperationBDEnum.REQ_MARKER_POS_ADJUST_COMMAND_CANCEL.ToString());
										break;

									default:
										break;
								}
							}
						}
						break;

					case 0x0304:
						SetOperation(ref value, OperationBDEnum.REQ_CAMERA_LOCATION.ToString());
						break;

					case 0x0500:
						{
							if (sizeof(short) <= size)
							{
								switch (GetWordParam(argument, 0))
								{
									case 0:
										SetOperation(ref value, OperationBDEnum.REQ_PUMP_TURN_COUNT_COMMAND_SUCTION.ToString());
										break;

									case 1:
										SetOperation(ref value, OperationBDEnum.REQ_PUMP_TURN_COUNT_COMMAND_CIRCULATION.ToString());
										break;
								}
							}
						}
						break;


					case 0x0501:
						{
							SetOperation(ref value, OperationBDEnum.REQ_FELT_WIPING_COUNT_COMMAND.ToString());
						}
						break;

					case 0x0502:
						{
							SetOperation(ref value, OperationBDEnum.REQ_REPLACE_FELT_COUNT_COMMAND.ToString());
						}
						break;
					case 0x0503:
						{
							SetOperation(ref value, OperationBDEnum.REQ_CLEANING_COUNT_FROM_MANUAL_CLEANING_COMMAND.ToString());
						}
						break;

					case 0x0504:
						{
							SetOperation(ref value, OperationBDEnum.REQ_UV_LAMP_MANUAL_CLEANING_COUNT_COMMAND.ToString());
						}
						break;

					case 0x0505:
						{
							if (sizeof(short) <= size)
							{
								ushort id = GetWordParam(argument, 0);
								SetOperation(ref value, Regex.Replace(OperationBDEnum.REQ_UV_LAMP_TURN_ON_COUNT_COMMAND_ID.ToString(), "_ID", $"_{id:X4}"));
							}
						}
						break;
			
					default:
						break;
				}
			}
			
			// 型が「設定」であるならepsonでは「コマンド発行」
			else if (0 != (type & 0x08))
			{
				// Reached only when bits 0x10 and 0x80 are both clear. Of these roles, only 0x0402
				// reads the argument to build its name.
				switch (role)
				{
					case 0x0400:
						SetOperation(ref value, OperationBDEnum.SET_SLEEP_ENABLE_COMMAND.ToString());
						break;

					case 0x0401:
						SetOperation(ref value, OperationBDEnum.SET_DEODORIZER_MODE_COMMAND.ToString());
						break;

					case 0x0402:
						{
							if (sizeof(byte) <= size)
							{
								byte phase = GetByteParam(argument, 0);
								SetOperation(ref value, Regex.Replace(OperationBDEnum.SET_DEODORIZER_DUTY_COMMAND_PHASE.ToString(), "_PHASE$", $"_{phase:X2}"));
							}
						}
						break;

					case 0x0403:
						SetOperation(ref value, OperationBDEnum.SET_REFLECTION_INTENSITY_COMMAND.ToString());
						break;

					case 0x0404:
						SetOperation(ref value, OperationBDEnum.SET_NOZZLE_CHECK_PRINT_DIRECTION_COMMAND.ToString());
						break;

                    case 0x0405:
                        SetOperation(ref value, OperationBDEnum.SET_HEAD_RANK_COMMAND.ToString());
                        break;

                    case 0x0407:
						SetOperation(ref value, OperationBDEnum.SET_INITIAL_ADJUSTED_COMMAND.ToString());
						break;

					case 0x0408:
						SetOperation(ref value, OperationBDEnum.SET_DEODORIZER_SUSPEND_ENABLE_COMMAND.ToString());
						break;

					case 0x0409:
						SetOperation(ref value, OperationBDEnum.SET_DEODORIZER_SUSPEND_TIME_COMMAND.ToString());
						break;

					case 0x040A:
						SetOperation(ref value, OperationBDEnum.SET_USE_CLEANING_UNIT_COMMAND.ToString());
						break;

					default:
						break;
				}
			}

			// 型が「要求」もしくは「応答」でケース「通知」もしくは「通知変更」であるならepsonでは「通知」
			if (0 == type || 0 != (type & 0x40))
			{
				// Runs for type 0x00 or bit 0x40 whichever branch ran above. Most roles demand an
				// exact argument length; a mismatch returns, which keeps any operation already set
				// but adds no parameters.
				switch (role)
				{
					case 0x0406:
						// Role 0x0406 is accepted here but adds nothing.
						break;

					case 0x0001: 
					case 0x0101: 
						{
							if (sizeof(int) * 2 != size) return;

							// Two four-byte values in order: progress at offset 0 and maximum at
							// offset 4. The same role numbers are decoded as maintenance warnings
							// when func is 0x01.
							AddParams(ref value, $"{ParameterBDEnum.REMAININGTIME_FOR_PERIODIC_CL_PROGRESS}", GetDwordParam(argument, 0));
							AddParams(ref value, $"{ParameterBDEnum.REMAININGTIME_FOR_PERIODIC_CL_MAX}", GetDwordParam(argument, sizeof(int)));
						}
						break;

					case 0x0202:
						{
							if (sizeof(uint) != size) return;
							// The cast reinterprets the value as signed, so 0xFFFFFFFE is stored
							// as -2.
							AddParams(ref value, $"{ParameterBDEnum.FLUSHING_POSITION_ADJUST}", (int)GetDwordParam(argument, 0));
						}
						break;

					case 0x0203:
						{
							if (sizeof(ushort) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.INKMODE_IN_TUBE}", (int)GetWordParam(argument, 0));
						}
						break;

					case 0x0400:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.SLEEP_ENABLE}", GetBoolParam(argument, 0));
						}
						break;

					case 0x0401:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.DEODORIZER_MODE}", GetByteParam(argument, 0));
						}
						break;

					case 0x0402:
						{
							const int offset = sizeof(uint) + 1;
							// Layout is one phase byte followed by a four-byte duty at offset 1,
							// five bytes in all. The duty is keyed by the phase in decimal, so
							// phase 10 gives key "10", while the get operation name above would
							// end in _0A.
							if (offset != size) return;

							byte phase = GetByteParam(argument, 0);
							AddParams(ref value, $"{ParameterBDEnum.DEODORIZER_DUTY}", new JObject(new JProperty($"{phase}", GetDwordParam(argument, sizeof(byte)))));
						}
						break;

					case 0x0403:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.REFLECTION_INTENSITY}", GetByteParam(argument, 0));
						}
						break;

					case 0x0404:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.NOZZLE_CHECK_PRINT_DIRECTION}", GetByteParam(argument, 0));
						}
						break;

                    case 0x0405:
                        {
                            // size cannot be negative after the copy, so this check never returns
                            // and the string is always read from offset 0.
                            if (0 > size) return;
                            AddParams(ref value, $"{ParameterBDEnum.HEAD_RANK}", GetStringParam(argument, 0));
                        }
                        break;

                    case 0x0407:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.INITIAL_ADJUSTED}", GetBoolParam(argument, 0));
						}
						break;

					case 0x0408:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.DEODORIZER_SUSPEND_ENABLE}", GetBoolParam(argument, 0));
						}
						break;

					case 0x0409:
						{
							if (sizeof(int) * 2 != size) return;
							// Start time at offset 0 and period at offset 4, each four bytes.
							AddParams(ref value, $"{ParameterBDEnum.DEODORIZER_SUSPEND_STARTTIME}", GetDwordParam(argument, 0));
							AddParams(ref value, $"{ParameterBDEnum.DEODORIZER_SUSPEND_PERIOD}", GetDwordParam(argument, sizeof(int)));
						}
						break;

					case 0x040A:
						{
							if (sizeof(byte) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.USE_CLEANING_UNIT}", GetBoolParam(argument, 0));
						}
						break;

					case 0x0500:
						{
							// Six bytes: a two-byte pump selector, then a four-byte count at
							// offset 2. Selector 0 stores suction, 1 stores circulation, and
							// anything else adds nothing.
							if (sizeof(ushort) + sizeof(uint) != size) return;
							switch (GetWordParam(argument, 0))
							{
								case 0x0000:
									AddParams(ref value, $"{ParameterBDEnum.PUMP_TURN_COUNT_SUCTION}", GetDwordParam(argument, sizeof(ushort)));
									break;

								case 0x0001:
									AddParams(ref value, $"{ParameterBDEnum.PUMP_TURN_COUNT_CIRCULATION}", GetDwordParam(argument, sizeof(ushort)));
									break;
							}
						}
						break;

					case 0x0501:
						{
							if (sizeof(ushort) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.FELT_WIPING_COUNT}", GetWordParam(argument, 0));
						}
						break;

					case 0x0502:
						{
							if (sizeof(ushort) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.REPLACE_FELT_COUNT}", GetWordParam(argument, 0));
						}
						break;
					case 0x0503:
						{
							if (sizeof(ushort) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.CLEANING_COUNT_FROM_MANUAL_CLEANING}", GetWordParam(argument, 0));
						}
						break;

					case 0x0504:
						{
							if (sizeof(ushort) != size) return;
							AddParams(ref value, $"{ParameterBDEnum.UV_LAMP_MANUAL_CLEANING_COUNT}", GetWordParam(argument, 0));
						}
						break;

					case 0x0505:
						{
							if (sizeof(ushort) * 2 != size) return;
							ushort id = GetWordParam(argument, 0);
							// Four bytes: the lamp id word, then the count word. The count is
							// keyed by the id in decimal, so id 0x0003 with count 0x0100 gives
							// {"3": 256}.
							AddParams(ref value, $"{ParameterBDEnum.UV_LAMP_TURN_ON_COUNT}", new JObject(new JProperty($"{id}", GetWordParam(argument, sizeof(ushort)))));
						}
						break;

					default:
						break;
				}
			}
		}
	}
}

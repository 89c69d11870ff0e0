/*
 * Raises ink-supply notices for a printer with a fixed number of slots, driven by events on the
 * status and remain parameters. Each accepted call snapshots the per-slot status and remain values
 * from earlier calls. A background task then rereads the parameters over 99 short delays so the
 * values can settle, and leaves that loop early if a newer call arrives. It compares the final
 * values with the snapshot and sends a replacement notice when a status goes from 0 to 1. It sends
 * a low-ink notice when the remaining amount falls below a percentage of the slot's capacity.
 */
namespace BrivaVo.Library.Notification.Functions;

using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;

public class InkInfo : INotificationFunctions
{
    /// <summary>
    /// Percentage of capacity used as the low-ink threshold; it is also sent as text in that
    /// notice.
    /// </summary>
    public uint InkThresholdPer { private get; set; } = 20;

    /// <summary>
    /// Per-slot values last read from the parameter store, indexed from 0; the next call snapshots
    /// them as its past state.
    /// </summary>
    private readonly ushort[] _currentInkStatus;
    private readonly uint[] _currentInkRemain;
    private readonly uint slotNum;

    /// <summary>
    /// Maps the low byte of a slot's expected ink ID to the colour label sent in notices; an ID
    /// that parses to null falls back to -1, and -1 &amp; 0xFF is 255, giving "NONE".
    /// </summary>
    private readonly IDictionary<int, string> COLOR = new Dictionary<int, string>()
    {
        [0] = "UNKNOWN",
        [1] = "K",
        [2] = "C",
        [3] = "M",
        [4] = "Y",
        [5] = "Or",
        [6] = "Gr",
        [7] = "Wh",
        [8] = "Gl",
        [9] = "Ms",
        [10] = "Cl",
        [11] = "Vi",
        [12] = "CC",
        [13] = "Pr",
        [14] = "Re",
        [16] = "OP",
        [129] = "Lk",
        [130] = "Lc",
        [131] = "Lm",
        [255] = "NONE",
    };

    private readonly PrinterParameter _parameters;
    private readonly Func<JObject, Task<bool>> _notify;
    /// <summary>
    /// Starts at construction time, so events stamped earlier are ignored; running tasks compare
    /// against it to see that a newer call superseded them.
    /// </summary>
    private DateTimeOffset _previousDateTime = DateTimeOffset.Now;
    public InkInfo(Func<JObject, Task<bool>> notify, PrinterParameter parameters, uint slotNum)
    {
        this._parameters = parameters;
        this._notify = notify;
        _currentInkStatus = new ushort[slotNum];
        _currentInkRemain = new uint[slotNum];
        this.slotNum = slotNum;
    }

    public void ExecuteNotifyInvoker(string machineid, string key, object value, DateTimeOffset dateTime)
    {
        // Without capacity and expected-ink data no notice can be built, so the call returns
        // before the timestamp is updated.
        var inkCapacityJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_CAPACITY}")) ?? new JObject();
        var inkIDJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.EXPECTED_INK}")) ?? new JObject();
        if (!inkCapacityJObject.HasValues || !inkIDJObject.HasValues)
        {
            return;
        }

        // Events stamped at or before the last accepted one are dropped.
        if (dateTime <= this._previousDateTime)
        {
            return;
        }
        this._previousDateTime = dateTime;

        // Not awaited, so the caller returns at once and tasks from separate calls can overlap.
        _ = Task.Run(async () =>
        {
            var waitingDateTime = dateTime;
            var pastInkStatus = new ushort[slotNum];
            Array.Copy(_currentInkStatus, pastInkStatus, slotNum);
            var pastInkRemain = new uint[slotNum];
            Array.Copy(_currentInkRemain, pastInkRemain, slotNum);
            var currInkStatusJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}")) ?? new JObject();
            var currInkRemainJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}")) ?? new JObject();
            // Slots absent from the object, or whose value parses to null, keep their previous
            // value.
            for (var i = 0; i < slotNum; i++)
            {
                if (currInkStatusJObject.ContainsKey(i.ToString()))
                {
                    _currentInkStatus[i] = JsonParser.ToObject<ushort?>(currInkStatusJObject[i.ToString()]) ?? _currentInkStatus[i];
                }
                if (currInkRemainJObject.ContainsKey(i.ToString()))
                {
                    _currentInkRemain[i] = JsonParser.ToObject<uint?>(currInkRemainJObject[i.ToString()]) ?? _currentInkRemain[i];
                }
            }

            // --count makes this run 99 times; a break still leaves the notices below evaluated
            // with the values read so far.
            var count = 100;
            while (--count > 0)
            {
                if (_previousDateTime > waitingDateTime)
                {
                    break;
                }
                currInkStatusJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}")) ?? new JObject();
                currInkRemainJObject = JsonParser.FromObject<JObject>(_parameters.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}")) ?? new JObject();
                for (var i = 0; i < slotNum; i++)
                {
                    if (currInkStatusJObject.ContainsKey(i.ToString()))
                    {
                        _currentInkStatus[i] = JsonParser.ToObject<ushort?>(currInkStatusJObject[i.ToString()]) ?? _currentInkStatus[i];
                    }
                    if (currInkRemainJObject.ContainsKey(i.ToString()))
                    {
                        _currentInkRemain[i] = JsonParser.ToObject<uint?>(currInkRemainJObject[i.ToString()]) ?? _currentInkRemain[i];
                    }
                }
                await Task.Delay(1);
            }

            if (!currInkStatusJObject.HasValues || !currInkRemainJObject.HasValues)
            {
                return;
            }
            // Built only from the last JObjects read; slots absent from them stay 0, while null
            // entries fall back to the past value.
            var executeInkStatus = new ushort[slotNum];
            var executeInkRemain = new uint[slotNum];
            for (var i = 0; i < slotNum; i++)
            {
                if (currInkStatusJObject.ContainsKey(i.ToString()))
                {
                    executeInkStatus[i] = JsonParser.ToObject<ushort?>(currInkStatusJObject[i.ToString()]) ?? pastInkStatus[i];
                }
                if (currInkRemainJObject.ContainsKey(i.ToString()))
                {
                    executeInkRemain[i] = JsonParser.ToObject<uint?>(currInkRemainJObject[i.ToString()]) ?? pastInkRemain[i];
                }
            }

            for (var i = 0; i < slotNum; i++)
            {
                if (pastInkRemain[i] >= 0 && pastInkStatus[i] >= 0) // 取得できない場合は -1 になるので
                {
                    // 取得が出来ている場合
                    var inkID = JsonParser.ToObject<ushort?>(inkIDJObject[i.ToString()]) ?? -1;
                    var colorID = inkID & 0x00FF;

                    // 交換通知
                    if (pastInkStatus[i] == 0 && executeInkStatus[i] == 1)
                    {
                        // Slots are reported 1-based, so index 0 is sent as "1".
                        await _notify(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, 0x00010000, "inkinfo", (i + 1).ToString(), COLOR[colorID])) ?? new JObject());
                    }

                    // A capacity entry of 2 gives 2000; a missing entry gives 0, which turns off
                    // the low-ink check for that slot.
                    var capacity = JsonParser.ToObject<ushort?>(inkCapacityJObject[i.ToString()]).GetValueOrDefault() * 1000U; // L を mL にするので1000倍

                    // 残量通知
                    if ((executeInkStatus[i] == 0 || executeInkStatus[i] == 1) && capacity != 0)
                    {
                        // With capacity 2000 and the default 20, the threshold is 2000 * 20 / 100
                        // = 400; the notice fires once as remain drops from above 400 to between 1
                        // and 400, and not again while it stays below.
                        var threshold = capacity * InkThresholdPer / 100;
                        if (threshold < pastInkRemain[i] && executeInkRemain[i] <= threshold && executeInkRemain[i] != 0)
                        {
                            await _notify(JsonParser.FromObject<JObject>(new NotifyNotifyIDModel(machineid, 0x00010001, "inkinfo", (i + 1).ToString(), COLOR[colorID], InkThresholdPer.ToString())) ?? new JObject());
                        }
                    }
                }
            }
        });
    }

    public virtual bool MatchNotificationKey(string key)
    {
        return new string[]
        {
            $"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}",
            $"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}",
        }.Contains(key);
    }
}

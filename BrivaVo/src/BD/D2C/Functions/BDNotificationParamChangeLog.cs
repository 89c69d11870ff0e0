/*
 * Adds BD warning, front-cover sensor and service-mode parameter names, each paired with a
 * five-minute TimeSpan, to the collection that the base NotificationParamChangeLog returns from
 * ParamList(). All of the work happens in the constructor.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.BD.D2C.Functions
{
    internal class BDNotificationParamChangeLog : NotificationParamChangeLog
    {
        /// <summary>
        /// Each key is an enum member's name, so renaming a member changes the key. new
        /// TimeSpan(0,5,0) means 0 hours, 5 minutes and 0 seconds.
        /// </summary>
        private readonly Dictionary<string, TimeSpan> BDNotificationChangeKeys = new()
        {
            {$"{ParameterCommonEnum.B_SERVICE_MODE}",     new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_FELT}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_TIME_FOR_REPLACE_CAPTOP}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_EXPIRED_INK}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_INK_SHAKE}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_TIME_FOR_FORCE_MANUAL_CL}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_WARNING_TIME_FOR_UVLAMP_MANUAL_CL}",        new TimeSpan(0,5,0)},
            {$"{ParameterBDEnum.B_SENSOR_OPEN_FRONT_COVER}",        new TimeSpan(0,5,0)},
        };

        public BDNotificationParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log) : base(machineid, request, parameter, log)
        {
            // Field initializers run before the base constructor, so the dictionary is already
            // filled here. The loop runs after the base constructor has finished.
            var ary = ParamList();
            foreach (var target in BDNotificationChangeKeys)
            {
                ary.Add(target.Key, target.Value);
            }
        }

    }
}

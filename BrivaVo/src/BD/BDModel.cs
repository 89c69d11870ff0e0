/*
 * Sets up the BD printer model on top of UICommandModel. The constructor adds the UI command
 * interpreters and generators for this model, creates one Log that goes both to SetLog and to the
 * D2C diagnostician, and creates a notification diagnostician. It then builds the UI and history
 * operation lists once. The two overrides only hand back those lists, so they reflect the
 * constructor's state alone.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.BD.D2C;
using BrivaVo.BD.Notification;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Library;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.BD
{
    /// <summary>
    /// The BD-8 printer: its own UI command interpreter, the print-only, flat-table and UV command
    /// sets beside the common one, and this model's D2C and notification functions.
    /// </summary>
    public class BDModel : UICommandModel
    {
        private readonly List<string> uiParamList;
        private readonly List<string> uiHistoryParamList;

        public BDModel(string machineID, Func<SocketCommand, bool> enqueue, ILocalResourceAccessor accessor, Func<JObject, Task<bool>> notificationFunc, Func<JObject, Task<JObject>> d2cInvokeFunc)
            : base(machineID, enqueue, accessor, notificationFunc, d2cInvokeFunc)
        {
            // This interpreter is added without a matching generator, so there is one more
            // interpreter than generator in what this constructor adds.
            CommandInterpreterList.Add(new BDUICommandInterpreter());
            CommandInterpreterList.Add(new PrintOnlyUICommandInterpreter());
            CommandGeneratorList.Add(new PrintOnlyUICommandGenerator());
            CommandInterpreterList.Add(new FlatTableUICommandInterpreter());
            CommandGeneratorList.Add(new FlatTableUICommandGenerator());
            CommandInterpreterList.Add(new UVUICommandInterpreter());
            CommandGeneratorList.Add(new UVUICommandGenerator());

            var log = new Log();
            SetLog(log);
            // MachineID, DisplayStatus and ConnectionStatus are passed as lambdas, so the
            // diagnostician reads their current values on each use.
            d2CDiagnostician = new BDD2CDiagnostician(d2cInvokeFunc, accessor, Request, () => MachineID, Parameter, () => DisplayStatus, () => ConnectionStatus, log);
            // Unlike the D2C diagnostician, this one receives notificationFunc and is given no
            // log.
            notificationDiagnostician = new BDNotificationDiagnostician(notificationFunc, () => MachineID, Parameter);

            // Only these three enums feed the UI list; the history list is built with the flag set
            // to true and no enum types.
            uiParamList = GetGeneratedOperations(false, typeof(OperationPrintOnlyEnum), typeof(OperationFlatTableEnum), typeof(OperationUVEnum));
            uiHistoryParamList = GetGeneratedOperations(true);
        }

        protected override List<string> GetAllUIParamList()
        {
            return uiParamList;
        }

        protected override List<string> GetAllUIHistoryParamList()
        {
            return uiHistoryParamList;
        }
    }
}

/*
 * Sets up the BN2 printer model on top of UICommandModel. The constructor adds three interpreter
 * and generator pairs to the base lists and creates one Log, which goes both to SetLog and to the
 * D2C diagnostician. It then builds the UI and history operation lists once. The two overrides
 * only hand back those lists, so they hold what the constructor built and nothing added later.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.BN2.D2C;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Library;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.BN2
{
    /// <summary>
    /// The BN2-20/20A/20D printer: the print-cut, solvent and roll command sets beside the common
    /// one, and this model's D2C functions.
    /// </summary>
    public class BN2Model : UICommandModel
    {
        private readonly List<string> uiParamList;
        private readonly List<string> uiHistoryParamList;

        public BN2Model(string machineID, Func<SocketCommand, bool> enqueue, ILocalResourceAccessor accessor, Func<JObject, Task<bool>> notificationFunc, Func<JObject, Task<JObject>> d2cInvokeFunc)
            : base(machineID, enqueue, accessor, notificationFunc, d2cInvokeFunc)
        {
            // The base constructor has already run, so these pairs are added to the lists after
            // anything it placed there; each interpreter here has its matching generator.
            CommandInterpreterList.Add(new PrintCutUICommandInterpreter());
            CommandGeneratorList.Add(new PrintCutUICommandGenerator());
            CommandInterpreterList.Add(new SolventUICommandInterpreter());
            CommandGeneratorList.Add(new SolventUICommandGenerator());
            CommandInterpreterList.Add(new RollUICommandInterpreter());
            CommandGeneratorList.Add(new RollUICommandGenerator());

            var log = new Log();
            SetLog(log);
            // MachineID, DisplayStatus and ConnectionStatus are passed as lambdas, so the
            // diagnostician reads their current values each time rather than the values at
            // construction.
            d2CDiagnostician = new BN2D2CDiagnostician(d2cInvokeFunc, accessor, Request, () => MachineID, Parameter, () => DisplayStatus, () => ConnectionStatus, log);

            uiParamList = GetGeneratedOperations(false, typeof(OperationPrintCutEnum), typeof(OperationSolventEnum), typeof(OperationRollEnum));
            // The history list is built with the flag set to true and no enum types.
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

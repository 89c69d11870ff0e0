/*
 * Holds the single current printer model and its utility control as static state that the sending
 * queue and UDP receiver read. CreatePrinterModel picks the model class from the model string,
 * points it at the given address and queues an Initialize request and then a Sync request.
 * CreateUtilityInstance must come after it, because it builds the control from whichever Printer
 * is current.
 */
using BrivaVo.BD;
using BrivaVo.BN2;
using BrivaVo.Common;
using BrivaVo.BN2Utility.Views;
using BrivaVo.Common.Utility;
using BrivaVo.CommonUtility;
using System.Net;
using System.Threading.Tasks;

namespace BrivaVo.OfflineUtility.Models
{
    internal static class PrinterInstance
    {
        /// <summary>
        /// Replaced on each successful CreatePrinterModel call and read by SendingQueue and
        /// UDPReceiver to route commands.
        /// </summary>
        public static PrinterModel? Printer { get; private set; } = null;

        // No initializer: the class initializer then never loads this WPF type, so the non-WPF
        // parts can be used without WPF (tests).
        public static CommonUtilityControl? Utility { get; private set; }

        /// <summary>
        /// Constructing this field starts the UDP receive loop when the class is first initialized,
        /// so incoming packets are forwarded to whatever Printer is current.
        /// </summary>
        private static UDPReceiver reciever = new();

        /// <summary>
        /// Returns false for an unknown model and leaves Printer unchanged. For example, model
        /// "BD-8" with serial "123" gives a BDModel named "BD-8_123".
        /// </summary>
        public static bool CreatePrinterModel(IPAddress address, string model, string serial)
        {
            switch(model)
            {
                case "BN2-20":
                case "BN2-20A":
                case "BN2-20D":
                    // Each call builds a new SendingQueue, whose constructor starts its own send
                    // loop, and passes its enqueue method so the model's outgoing commands go
                    // through that queue.
                    Printer = new BN2Model(model + "_" + serial, new SendingQueue().EnqueueFunction, new DummyResource(), (json) => Task.FromResult(true),
                        (json) => Task.FromResult(new Newtonsoft.Json.Linq.JObject()));
                    break;
                case "BD-8":
                    Printer = new BDModel(model + "_" + serial, new SendingQueue().EnqueueFunction, new DummyResource(), (json) => Task.FromResult(true),
                        (json) => Task.FromResult(new Newtonsoft.Json.Linq.JObject()));
                    break;
                default:
                    return false;
            }
            
            // Sets the address before the requests below, because SendingQueue resolves the target
            // address from Printer's port.
            Printer.SetPort(address);

            // Serializes the request model into a JObject; a null result means conversion failed
            // and the request is skipped.
            var initCommand = JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(
                new RequestJsonModel
                {
                    Key = RequestJsonModel.REQUEST_KEYS.OPERATION,
                    Value = new Newtonsoft.Json.Linq.JObject
                    {
                        ["type"] = "Initialize",
                    }
                }
            );
            if (initCommand != null)
            {
                Printer.Request(initCommand, null);
            }

            // Sync is queued after Initialize in the same way.
            var syncCommand = JsonParser.FromObject<Newtonsoft.Json.Linq.JObject>(
                new RequestJsonModel
                {
                    Key = RequestJsonModel.REQUEST_KEYS.OPERATION,
                    Value = new Newtonsoft.Json.Linq.JObject
                    {
                        ["type"] = "Sync",
                    }
                }
            );
            if (syncCommand != null)
            {
                Printer.Request(syncCommand, null);
            }

            return true;
        }

        /// <summary>
        /// Returns false when no printer exists or its type is unrecognized.
        /// </summary>
        public static bool CreateUtilityInstance()
        {
            if (Printer == null)
            {
                return false;
            }

            if (Printer is BN2Model bn2)
            {
                Utility = new BN2UtilityStartControl(bn2,
                    (json) => Task.FromResult(new Newtonsoft.Json.Linq.JObject()),
                    new DummyResource());
                return true;
            }

            // Reports success without creating a control, so Utility keeps its earlier value,
            // which may be null.
            if (Printer is BDModel)
            {
                // BD Not Support CommonUtility now.
                return true;
            }

            return false;
        }

    }
}

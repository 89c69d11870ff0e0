/*
 * Sets up BD notification handling. It passes the notify callback, machine-id source and printer
 * parameters to the base class, then replaces the notifications array with four handlers that
 * share the notify callback. The parameter-change override only forwards to the base.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using BrivaVo.Library.Notification;
using BrivaVo.Library.Notification.Functions;
using BrivaVo.Common;

namespace BrivaVo.BD.Notification
{
	public class BDNotificationDiagnostician : NotificationDiagnostician
	{
		public BDNotificationDiagnostician(Func<JObject, Task<bool>> notify, Func<string> machineid, PrinterParameter printerParameter) : base(notify, machineid, printerParameter)
		{
			notifications = new INotificationFunctions[]
			{
				new BDWarning(notify),
				new Event(notify, printerParameter),
				new InkInfo(notify, printerParameter, 6u),
				new Library.Notification.Functions.Print(notify, printerParameter),
			};
		}

		protected override void ParameterChangeInvoke(string key, object value, DateTimeOffset dateTime)
		{
			base.ParameterChangeInvoke(key, value, dateTime);
		}
	}
}

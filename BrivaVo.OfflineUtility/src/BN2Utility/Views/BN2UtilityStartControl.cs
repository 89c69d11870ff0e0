using BrivaVo.BN2;
using BrivaVo.Common.Interface;
using BrivaVo.CommonUtility;
using Newtonsoft.Json.Linq;

namespace BrivaVo.BN2Utility.Views
{
	/// <summary>
	/// Start screen of the BN2 utility. The BN2 utility screens are not part of this code, so it
	/// only holds the model and the functions it is given.
	/// </summary>
	public class BN2UtilityStartControl : CommonUtilityControl
	{
		public BN2UtilityStartControl(BN2Model model, Func<JObject, Task<JObject>> invokeFunc, ILocalResourceAccessor accessor)
		{
			Model = model;
			InvokeFunc = invokeFunc;
			Accessor = accessor;
		}

		public BN2Model Model { get; }

		public Func<JObject, Task<JObject>> InvokeFunc { get; }

		public ILocalResourceAccessor Accessor { get; }
	}
}

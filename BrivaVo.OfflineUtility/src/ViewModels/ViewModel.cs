using BrivaVo.Common.Utility;

namespace BrivaVo.OfflineUtility.ViewModels
{
	/// <summary>
	/// ビューモデルのベースクラス
	/// </summary>
	public class ViewModel : NotificationObject
	{
		
	}
}

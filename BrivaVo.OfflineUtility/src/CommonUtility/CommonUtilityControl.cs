using System.Windows.Controls;

namespace BrivaVo.CommonUtility
{
	/// <summary>
	/// Base of a model's utility screen; the main window shows one in its utility panel.
	/// </summary>
	public class CommonUtilityControl : UserControl
	{
	}
}

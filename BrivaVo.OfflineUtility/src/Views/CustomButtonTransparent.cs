/*
 * Points the default style key at CustomButtonTransparent itself, so WPF looks for a theme style
 * keyed by this type rather than Button's style.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// グラデーションボタンを通常のボタンとして使用するためのクラス
	/// </summary>
	public class CustomButtonTransparent : Button
	{
		/// <summary>
		/// 静的なコンストラクタ
		/// </summary>
		static CustomButtonTransparent()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomButtonTransparent), new FrameworkPropertyMetadata(typeof(CustomButtonTransparent)));
		}
	}
}

/*
 * Points the default style key at CustomButton itself, so WPF looks for a theme style keyed by
 * this type rather than Button.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// グラデーションボタンを通常のボタンとして使用するためのクラス
	/// </summary>
	public class CustomButton : Button
	{
		/// <summary>
		/// 静的なコンストラクタ
		/// </summary>
		static CustomButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomButton), new FrameworkPropertyMetadata(typeof(CustomButton)));
		}
	}
}

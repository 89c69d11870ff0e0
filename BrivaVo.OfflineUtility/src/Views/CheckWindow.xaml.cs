/*
 * Shows the check view for one DeviceInfo. The same info builds the view model and later the
 * MainWindow that ShowMainWindow opens, while ShowPrinterSearchWindow opens a search window filled
 * with the IP address the view model passes in. Both windows open on the UI thread.
 */
using BrivaVo.OfflineUtility.ViewModels;
using System.Windows;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// CheckWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class CheckWindow : Window
	{
		/// <summary> ビューモデル </summary>
		private readonly VmCheckWindow ViewModel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CheckWindow(DeviceInfo info)
		{
			InitializeComponent();

			// ビューモデル生成
			ViewModel = new(info);
			DataContext = ViewModel;

			// デリゲート処理定義
			ViewModel.CloseWindow = () => SystemCommands.CloseWindow(this);
			ViewModel.MinimizeWindow = () => SystemCommands.MinimizeWindow(this);
			ViewModel.ShowPrinterSearchWindow = (ip) => { Dispatcher.Invoke(() => new PrinterSearchWindow(ip).Show()); };
			ViewModel.ShowMainWindow = () => { Dispatcher.Invoke(() => new MainWindow(info).Show()); };
		}
	}
}

/*
 * Shows one device. The constructor builds VmMainWindow from the DeviceInfo, makes it the data
 * context, connects its delegates and then calls its Initialize, all inside the constructor rather
 * than on Loaded. The view model supplies a CommonUtilityControl through SetAppItem, and the
 * window puts that control in AppStackPanel on the UI thread.
 */
using BrivaVo.CommonUtility;
using BrivaVo.OfflineUtility.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary> ビューモデル </summary>
		private readonly VmMainWindow ViewModel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MainWindow(DeviceInfo deviceInfo)
		{
			InitializeComponent();

			// ビューモデル生成
			ViewModel = new VmMainWindow(deviceInfo);
			DataContext = ViewModel;

			// デリゲート処理定義
			DelegateDefinition();

			// マシン状態一覧の作成
			Initialize();
		}

		/// <summary>
		/// デリゲート処理定義
		/// </summary>
		private void DelegateDefinition()
		{
			ViewModel.CloseWindow = () => SystemCommands.CloseWindow(this);
			ViewModel.MinimizeWindow = () => SystemCommands.MinimizeWindow(this);
			ViewModel.ShowMessageBox += (msg, title, button, image) => MessageBox.Show(msg, title, button, image);
			ViewModel.SetAppItem += SetAppItem;
		}

		/// <summary>
		/// マシン状態一覧の初期化
		/// </summary>
		private void Initialize()
		{
			// Called after DelegateDefinition, so SetAppItem and the message-box handler are
			// already attached if the view model raises them here.
			ViewModel.Initialize();
		}

		/// <summary>
		/// アプリケーションの目次を設定する
		/// </summary>
		/// <param name="control"></param>
		private void SetAppItem(CommonUtilityControl control)
		{
			Dispatcher.Invoke(() =>
			{
				// Clearing first keeps one control in the panel, so a second call replaces the
				// first control instead of stacking below it.
				AppStackPanel.Children.Clear();
				AppStackPanel.Children.Add(control);
			});
		}
	}
}

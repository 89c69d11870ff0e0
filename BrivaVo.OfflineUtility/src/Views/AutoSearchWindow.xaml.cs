/*
 * Creates VmAutoSearchWindow, sets it as the data context and connects its delegates and events to
 * window actions: closing, minimizing, message boxes, opening CheckWindow or PrinterSearchWindow,
 * and changes to device lists. Window openings and list changes go through Dispatcher.Invoke, so
 * the view model may raise them from a thread other than the UI thread.
 */
using BrivaVo.OfflineUtility.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// AutoSearchWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class AutoSearchWindow : Window
	{
		/// <summary> ビューモデル </summary>
		private readonly VmAutoSearchWindow ViewModel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AutoSearchWindow()
		{
			InitializeComponent();

			// ビューモデル生成
			ViewModel = new();
			DataContext = ViewModel;

			// デリゲート処理定義
			ViewModel.CloseWindow = () => SystemCommands.CloseWindow(this);
			ViewModel.MinimizeWindow = () => SystemCommands.MinimizeWindow(this);
			ViewModel.ShowMessageBox += (msg, title, button, image) => MessageBox.Show(msg, title, button, image);
			ViewModel.ShowCheckWindow += (info) => { Dispatcher.Invoke(() => new CheckWindow(info).Show()); };
			ViewModel.ShowPrinterSearchWindow += () => { Dispatcher.Invoke(() => new PrinterSearchWindow().Show()); };
			// The view model passes in the collection to change, and the window edits it on the UI
			// thread, which WPF requires for a collection that is bound to the view.
			ViewModel.AddDeviceInfoList += (deviceInfoList, deviceInfo) =>
			{
				Dispatcher.Invoke(() =>
				{
					deviceInfoList.Add(deviceInfo);
				});
			};
			ViewModel.RemoveDeviceInfoList += (deviceInfoList, deviceInfo) =>
			{
				Dispatcher.Invoke(() =>
				{
					deviceInfoList.Remove(deviceInfo);
				});
			};
			ViewModel.ClearDeviceInfoList += (deviceInfoList) =>
			{
				Dispatcher.Invoke(() =>
				{
					deviceInfoList.Clear();
				});
			};
		}

		/// <summary>
		/// ウィンドウの読み込み時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs on Loaded, after the constructor has connected every delegate, so any callback
			// raised during Initialize has a handler.
			ViewModel.Initialize();
		}
	}
}

using BrivaVo.OfflineUtility.Views;
using System;
using System.Threading;
using System.Windows;

namespace BrivaVo.OfflineUtility
{
	/// <summary>
	/// App.xaml の相互作用ロジック
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// エントリーポイント
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Named system-wide semaphore used as a single-instance guard; a second launch sees
			// isNew false and exits before any window opens.
			Semaphore semaphore = new Semaphore(1, 1, "rdgconnecthub", out bool isNew);
			if (!isNew)
			{
				return;
			}

			App app = new();
			app.InitializeComponent();
			app.Run();

			// Released only after Run returns, so the name stays held for the whole session.
			semaphore?.Close();
			semaphore?.Dispose();
		}

		/// <summary>
		/// 起動時
		/// </summary>
		/// <param name="sender"> イベント送信者 </param>
		/// <param name="e"> イベント情報 </param>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			PrinterSearchWindow printerSearchWindow = new();
			printerSearchWindow.Show();
		}

		/// <summary>
		/// 終了時
		/// </summary>
		/// <param name="sender"> イベント送信者 </param>
		/// <param name="e"> イベント情報 </param>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
		}
	}
}

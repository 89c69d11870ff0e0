/*
 * Lets the user enter a printer IPv4 address in four segment boxes bound to the view model. Both
 * constructors build the view model, fill the segments from the saved LastIPAddress setting or
 * from a given IPAddress, connect its delegates to window actions (opening CheckWindow or
 * AutoSearchWindow on the UI thread), then set the first focus. The view model's own Initialize
 * waits for Loaded. Key handlers move focus between the boxes, text input accepts only digits, and
 * pasting is blocked.
 */
using BrivaVo.OfflineUtility.ViewModels;
using BrivaVo.OfflineUtility.Properties;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace BrivaVo.OfflineUtility.Views
{
	/// <summary>
	/// PrinterSearchWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class PrinterSearchWindow : Window
	{
		/// <summary> ビューモデル </summary>
		private readonly VmPrinterSearchWindow ViewModel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PrinterSearchWindow()
		{
			InitializeComponent();

			// ビューモデル生成
			ViewModel = new();
			DataContext = ViewModel;

			// 最後に入力したIPアドレスを復元する。
			if (!string.IsNullOrEmpty(Settings.Default.LastIPAddress)) 
			{
				// A value with three dots gives four parts, and each part goes to one segment in
				// order.
				var segments = Settings.Default.LastIPAddress.Split(".");

				// Only exactly four parts are used: "1.2.3" yields three and leaves every segment
				// unset. The parts are not checked as numbers here.
				if (segments.Count() == 4)
				{
					ViewModel.SelectedPrinterAddressFirstSegment = segments[0];
					ViewModel.SelectedPrinterAddressSecondSegment = segments[1];
					ViewModel.SelectedPrinterAddressThirdSegment = segments[2];
					ViewModel.SelectedPrinterAddressLastSegment = segments[3];
				}
			}

			// デリゲート処理定義
			DelegateDefinition();

			// 初期フォーカスを設定する。
			Initialize();
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PrinterSearchWindow(IPAddress ip)
		{
			InitializeComponent();

			// ビューモデル生成
			ViewModel = new();
			DataContext = ViewModel;

			// IPアドレスのセット
			var segments = ip.ToString().Split('.');

			// An IPv4 address prints as four dotted decimal parts. Text with no dots splits into
			// one part, and the segments stay empty.
			if (segments.Count() == 4)
			{
				ViewModel.SelectedPrinterAddressFirstSegment = segments[0];
				ViewModel.SelectedPrinterAddressSecondSegment = segments[1];
				ViewModel.SelectedPrinterAddressThirdSegment = segments[2];
				ViewModel.SelectedPrinterAddressLastSegment = segments[3];
			}

			// デリゲート処理定義
			DelegateDefinition();

			// 初期フォーカスを設定する。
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
			ViewModel.ShowCheckWindow += (info) => { Dispatcher.Invoke(() => new CheckWindow(info).Show()); };
			ViewModel.ShowAutoSearchWindow += () => { Dispatcher.Invoke(() => new AutoSearchWindow().Show()); };
		}

		/// <summary>
		/// ウィンドウ初期化処理
		/// </summary>
		private void Initialize()
		{
			// With no segment filled, typing starts in the first box. If any segment holds text,
			// the check button gets focus so the address can be checked straight away.
			if (string.IsNullOrEmpty(FirstSegment.Text) && 
				string.IsNullOrEmpty(SecondSegment.Text) && 
				string.IsNullOrEmpty(ThirdSegment.Text) && 
				string.IsNullOrEmpty(LastSegment.Text))
			{
				FirstSegment.Focus();
            }
            else
			{
				ConnectionCheckButton.Focus();
			}
		}

		/// <summary>
		/// ウィンドウ読み込み時
		/// </summary>
		/// <param name="sender"> イベント送信者 </param>
		/// <param name="e"> イベント情報 </param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			ViewModel.Initialize();
        }

		/// <summary>
		/// テキストフィールドのテキスト変更時
		/// </summary>
		/// <param name="sender"> イベント送信者 </param>
        /// <param name="e"></param>
        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // One handler serves all four segment boxes, and it tells them apart by Name.
            if (!(sender is TextBox textBox))
            {
                return;
            }

            var input = textBox.Text;

            if (input is null)
            {
                return;
            }

            var name = ((TextBox)sender).Name;

            // Leading zeros are stripped, then focus advances only for 26 to 255, which are values
            // that another digit would push past 255. Typing "2" or "25" stays put; "255", "30" or
            // "026" (read as 26) advance. "0" trims to an empty string, fails to parse and stays.
            if (!string.IsNullOrEmpty(input) && 
                int.TryParse(input.TrimStart('0'), out int number) && 
                25 < number && number < 256)
            {
                switch (name)
                {
                    case "FirstSegment":
                        SecondSegment.Focus();
                        // Selecting all lets the next typed digits replace the text already in
                        // that box.
                        SecondSegment.SelectAll();
                        break;
                    case "SecondSegment":
                        ThirdSegment.Focus();
                        ThirdSegment.SelectAll();
                        break;
                    case "ThirdSegment":
                        LastSegment.Focus();
                        LastSegment.SelectAll();
                        break;
                    case "LastSegment":
						ConnectionCheckButton.Focus();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 特殊キー押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox textbox))
            {
                return;
            }

            var position = textbox.SelectionStart;
            TextBox target = default;

            // Right arrow at the end of the text moves the caret to the start of the next box. In
            // LastSegment nothing moves.
            if ((e.Key == Key.Right && textbox.SelectionStart == textbox.Text.Length))
			{
				switch (((TextBox)sender).Name)
				{
					case "FirstSegment":
						SecondSegment.Focus();
						target = SecondSegment;
						position = 0;
						break;
					case "SecondSegment":
						ThirdSegment.Focus();
						target = ThirdSegment;
						position = 0;
						break;
					case "ThirdSegment":
						LastSegment.Focus();
						target = LastSegment;
						position = 0;
						break;
					case "LastSegment":
						break;
					default:
						break;
				}

				if (!(target is null))
				{
					// target is null when no box was chosen, as in the edge boxes, so the caret is
					// left alone.
					target.Select(position, 0);
				}
			}
            else if (e.Key == Key.Left && textbox.SelectionStart == 0)
			{
				// 左矢印キー
				position = textbox.SelectionStart;

				switch (((TextBox)sender).Name)
				{
					case "LastSegment":
						ThirdSegment.Focus();
						target = ThirdSegment;
						// The caret goes to offset MaxLength in the previous box. When MaxLength
						// equals the text length, e.g. 3 for "255", it lands after the last digit.
						position = target.MaxLength;
						break;
					case "ThirdSegment":
						SecondSegment.Focus();
						target = SecondSegment;
						position = target.MaxLength;
						break;
					case "SecondSegment":
						FirstSegment.Focus();
						target = FirstSegment;
						position = target.MaxLength;
						break;
					case "FirstSegment":
						break;
					default:
						break;
				}

				if (!(target is null))
				{
					target.Select(position, 0);
				}
			}
			else if (e.Key == Key.Back || e.Key == Key.Delete)
			{
				// Backspace or Delete jumps back only when the current box is already empty. With
				// text present, the key edits normally. An empty FirstSegment stays put.
				if (textbox.Text.Length == 0)
                {
					position = textbox.SelectionStart;

					switch (((TextBox)sender).Name)
					{
						case "LastSegment":
							ThirdSegment.Focus();
							target = ThirdSegment;
							position = target.MaxLength;
							break;
						case "ThirdSegment":
							SecondSegment.Focus();
							target = SecondSegment;
							position = target.MaxLength;
							break;
						case "SecondSegment":
							FirstSegment.Focus();
							target = FirstSegment;
							position = target.MaxLength;
							break;
						case "FirstSegment":
							break;
						default:
							break;
					}

					if (!(target is null))
					{
						target.Select(position, 0);
					}
				}
			}
        }

		/// <summary>
		/// 入力のチェック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckInputedText(object sender, TextCompositionEventArgs e)
		{
			// IsMatch looks for any digit, so a single typed letter, dot or space is rejected.
			// Setting Handled to true discards that text.
			Regex regex = new("[0-9]");

			e.Handled = !regex.IsMatch(e.Text);
		}

		/// <summary>
		/// コマンドの制御
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckExecutedCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Paste is cancelled because pasted text does not pass through the PreviewTextInput
			// digit check. Other commands such as Copy and Cut still run.
			if (e.Command == ApplicationCommands.Paste)
			{
				e.Handled = true;
			}
		}
	}
}

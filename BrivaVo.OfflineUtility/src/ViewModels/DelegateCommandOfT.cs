using System;
using System.Windows.Input;

namespace BrivaVo.OfflineUtility.ViewModels
{
	/// <summary>
	/// デリゲートコマンド
	/// </summary>
	/// <typeparam name="T">ICommandのJob</typeparam>
	public class DelegateCommand<T> : ICommand
	{
		/// <summary>
		/// null! only silences nullable warnings; both fields are assigned in the constructor.
		/// </summary>
		private readonly Action<T> _execute = null!;

		private readonly Func<bool> _canExecute = null!;

		/// <summary>
		/// イベントハンドラ
		/// </summary>
		public event EventHandler? CanExecuteChanged;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="execute">実行メソッド</param>
		public DelegateCommand(Action<T> execute) : this(execute, () => true) { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="execute">実行メソッド</param>
		/// <param name="canExecute">実行可能メソッド</param>
		public DelegateCommand(Action<T> execute, Func<bool> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		/// <summary>
		/// 実行メソッド
		/// </summary>
		/// <param name="paramaeter"></param>
		public void Execute(object? paramaeter)
		{
			// A null parameter always throws, so every binding must supply a CommandParameter. A
			// value that is not a T fails at the cast instead.
			if (paramaeter is null)
			{
				throw new ArgumentNullException(nameof(paramaeter));
			}
			_execute((T)paramaeter);
		}

		/// <summary>
		/// 実行可能判定メソッド
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public bool CanExecute(object? parameter)
		{
			// The parameter is ignored. WPF re-queries this only when CanExecuteChanged is raised.
			return _canExecute();
		}

		/// <summary>
		/// CanExecuteChanged発行メソッド
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			// Call this after the state read by canExecute changes, so bound controls refresh
			// their enabled state.
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}

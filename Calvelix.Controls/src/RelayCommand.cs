/*
 * ICommand that forwards CanExecute and Execute to the two delegates it is given.
 */
using System;
using System.Windows.Input;

namespace Calvelix.Controls
{
	public class RelayCommand : ICommand
	{
		private readonly Predicate<object> _canExecute;
		private readonly Action<object> _execute;

		public RelayCommand(Predicate<object> canExecute, Action<object> execute)
		{
			_canExecute = canExecute;
			_execute = execute;
		}

		/// <summary>
		/// Handlers go to CommandManager.RequerySuggested, so WPF's own requery timing drives
		/// updates; this class never raises the event.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter) => _canExecute(parameter);

		public void Execute(object parameter) => _execute(parameter);
	}
}

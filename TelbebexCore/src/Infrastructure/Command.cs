/*
 * ICommand that runs an Action taking a string, with an optional predicate for CanExecute. Views
 * call CanExecute and Execute, and the owner calls RaiseCanExecuteChanged to make them query
 * again.
 */
using System;
using System.Windows.Input;

namespace Telbebex.Core.Infrastructure
{
	public class Command : ICommand
	{
		private Action<string> action;
		private Predicate<object> canAction;

		public Command()
		{ }

		public Command(Action<string> action)
		{
			this.action = action;
		}

		public Command(Action<string> action, Predicate<object> canAction)
		{
			this.action = action;
			this.canAction = canAction;
		}

		#region ICommand Members

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// With no action the command is disabled; with no predicate it is always enabled.
		/// </summary>
		public bool CanExecute(object parameter)
		{
			if (action != null && canAction != null)
			{
				return this.canAction(parameter);
			}
			else if (action != null && canAction == null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The parameter is passed on as its ToString text, or as null when it is null.
		/// </summary>
		public void Execute(object parameter)
		{
			if (action != null)
			{
				if (parameter != null)
					this.action(parameter.ToString());
				else
					this.action(null);
			}
		}

		/// <summary>
		/// CanExecuteChanged fires only when this is called.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			if (this.CanExecuteChanged != null)
				this.CanExecuteChanged(this, new EventArgs());
		}
		#endregion
	}
}

// Stand-in for the old Prism commands (Prism is not served by the registry).
// A command runs its delegates and raises CanExecuteChanged on request.
using System;
using System.Windows.Input;

namespace Telbebex.Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => canExecuteMethod == null || canExecuteMethod(parameter);

        public void Execute(T parameter) => executeMethod(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter == null ? default(T) : (T)parameter);

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default(T) : (T)parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
            : base(o => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod())
        {
        }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    public class DelegateCommand<T> : Telbebex.Prism.Commands.DelegateCommand<T>
    {
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }
}

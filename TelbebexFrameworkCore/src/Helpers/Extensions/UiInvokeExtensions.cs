using System;
using System.Windows;
using Telbebex.Core.Infrastructure;

namespace Telbebex.Framework.Core.Helpers.Extensions
{
    /// <summary>
    /// Runs view model work on the user interface thread.
    /// </summary>
    public static class UiInvokeExtensions
    {
        /// <summary>
        /// Runs the action on the user interface thread and waits for it; without an application
        /// (or on that thread already) it runs at once.
        /// </summary>
        public static void UiInvoke(this BaseViewModel viewModel, Action action)
        {
            Application application = Application.Current;
            if (application == null || application.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                application.Dispatcher.Invoke(action);
            }
        }
    }
}

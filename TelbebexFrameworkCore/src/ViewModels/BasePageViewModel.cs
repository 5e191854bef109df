using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.UI;
using Unity;

namespace Telbebex.Framework.Core.ViewModels
{
    /// <summary>
    /// The base of the pages the shell shows. A page asks to be closed through <see cref="CloseCommand"/>
    /// and keeps page state values in the local configuration under its <see cref="ElementName"/>.
    /// </summary>
    public class BasePageViewModel : BaseViewModel, IPageViewModel
    {
        private string displayName;

        private ICommand closeCommand;

        private bool? dialogResult;

        private IEnumerable<ValidationResult> notificationMessages;

        private ShellCommandsMenuGroupBase shellCommandsMenu;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePageViewModel"/> class; the caller sets
        /// <see cref="BaseViewModel.Container"/>.
        /// </summary>
        public BasePageViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePageViewModel"/> class.
        /// </summary>
        /// <param name="container">The Unity container.</param>
        public BasePageViewModel(IUnityContainer container)
        {
            this.Container = container;
        }

        /// <summary>
        /// Raised when the page asks the shell to close it.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Gets or sets the name the shell shows for the page.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                if (this.displayName == value)
                {
                    return;
                }

                this.displayName = value;
                this.OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Gets or sets the name under which the page keeps its state values.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        /// Gets the command that closes the page.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (this.closeCommand == null)
                {
                    this.closeCommand = new DelegateCommand<object>(this.OnCloseCommandExecute);
                }

                return this.closeCommand;
            }
        }

        /// <summary>
        /// Gets or sets the result of the page when it is shown as a dialog.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this.dialogResult;
            }

            set
            {
                if (this.dialogResult == value)
                {
                    return;
                }

                this.dialogResult = value;
                this.OnPropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// Gets or sets the validation messages the page shows.
        /// </summary>
        public IEnumerable<ValidationResult> NotificationMessages
        {
            get
            {
                return this.notificationMessages;
            }

            set
            {
                this.notificationMessages = value;
                this.OnPropertyChanged("NotificationMessages");
            }
        }

        /// <summary>
        /// Gets or sets the commands the page offers to the shell's commands menu.
        /// </summary>
        public ShellCommandsMenuGroupBase ShellCommandsMenu
        {
            get
            {
                return this.shellCommandsMenu;
            }

            set
            {
                this.shellCommandsMenu = value;
                this.OnPropertyChanged("ShellCommandsMenu");
            }
        }

        /// <summary>
        /// Runs when <see cref="CloseCommand"/> executes; asks the shell to close the page.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        protected virtual void OnCloseCommandExecute(object parameter)
        {
            this.OnRequestClose(parameter);
        }

        /// <summary>
        /// Raises <see cref="RequestClose"/>.
        /// </summary>
        /// <param name="sender">The object that asks for the close.</param>
        protected void OnRequestClose(object sender)
        {
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets a page state value saved earlier by <see cref="OnPropertyChanged(string, string)"/>.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="defaultValue">The value when none was saved.</param>
        protected T GetPropertyStateValue<T>(string propertyName, T defaultValue)
        {
            IConfigurationServiceBase configurationService = this.GetConfigurationService();
            if (configurationService == null)
            {
                return defaultValue;
            }

            object value = configurationService.GetLocalConfiguration(this.GetPropertyStateKey(propertyName));
            return value is T ? (T)value : defaultValue;
        }

        /// <summary>
        /// Saves the page state value of a property and raises its change notification.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="propertyStateValue">The value to keep.</param>
        protected void OnPropertyChanged(string propertyName, string propertyStateValue)
        {
            IConfigurationServiceBase configurationService = this.GetConfigurationService();
            if (configurationService != null)
            {
                configurationService.SetLocalConfiguration(this.GetPropertyStateKey(propertyName), propertyStateValue);
            }

            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the change notification of a property on the user interface thread.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>A task that ends when the notification has been raised.</returns>
        protected Task OnPropertyChangedAsync(string propertyName)
        {
            Application application = Application.Current;
            if (application == null)
            {
                this.OnPropertyChanged(propertyName);
                return Task.CompletedTask;
            }

            return application.Dispatcher.InvokeAsync(() => this.OnPropertyChanged(propertyName)).Task;
        }

        /// <summary>
        /// Raises the change notifications of the properties, in their order, on the user interface
        /// thread.
        /// </summary>
        /// <param name="propertyNames">The property names.</param>
        /// <returns>A task that ends when the notifications have been raised.</returns>
        protected async Task OnPropertyChangedAsync(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                await this.OnPropertyChangedAsync(propertyName);
            }
        }

        private string GetPropertyStateKey(string propertyName)
        {
            return "PageState." + this.ElementName + "." + propertyName;
        }

        private IConfigurationServiceBase GetConfigurationService()
        {
            if (this.Container == null || !this.Container.IsRegistered<IConfigurationServiceBase>())
            {
                return null;
            }

            return this.Container.Resolve<IConfigurationServiceBase>();
        }
    }
}

/*
 * Drives the user login dialog on top of UserLogInBaseViewModel. LogIn asks the users service to
 * validate the selected user and password. On success it marks the owning page's dialog result
 * true, closes the page, stores the user's id in local configuration under a fixed key and clears
 * all shell pages. A failed attempt shows the service's message, and wrong credentials also clear
 * the password and slow down repeated tries. Cancel closes the page with a false result, asking
 * for confirmation first when EnforceLogin is set, and ViewLoaded raises MoveFocus naming the
 * password field.
 */
namespace Telbebex.Framework.Configuration.ViewModels
{
    using Telbebex.Core.Common;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.ViewModels.Users;
    using Telbebex.Framework.Core.Interfaces.Helpers;
    using Telbebex.Framework.Core.Interfaces.Services;
    using Telbebex.Framework.Core.Interfaces.UI;
    using Telbebex.Framework.Core.ViewModels;
    using Unity;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using System;
    using System.Threading;
    using System.Windows;

    public class InternalUserLogInViewModel : UserLogInBaseViewModel, IFocusController
    {
        /// <summary>
        /// Хранения номера последнего логнатого пользователя в конфигурационния файл.
        /// </summary>
        private const string LOGGEDUSERCONFIGURATIONKEY = "UserConfigurationKey";

        /// <summary>
        /// Counts consecutive PasswordOrUserIncorrect results; it goes back to zero only after the
        /// pause taken on the third one.
        /// </summary>
        private int counter;

        private bool enforceLogin;

        private IPageViewModel pageViewModel;

        #region Commands
        private DelegateCommand<object> cancelCommand;
        private DelegateCommand<object> viewLoaded;
        #endregion

        #region Constructors
        public InternalUserLogInViewModel(IUnityContainer container, IPageViewModel pageViewModel)
            : base(container)
        {
            this.pageViewModel = pageViewModel;
            // The page may be null here, but LogIn and Cancel use it without a check, so they
            // require a non-null page.
            if (this.pageViewModel != null) this.pageViewModel.DisplayName = Translator.GetString("strIdentification");

            this.Password = string.Empty;
            this.counter = 0;
        }
        #endregion

        #region Events
        public event EventHandler<Telbebex.Framework.Core.Interfaces.Helpers.MoveFocusEventArgs> MoveFocus;
        #endregion

        #region Properties

        /// <summary>
        /// Показва дали екрана за нртбходимо да се покаже при стартиане на програмата.
        /// Ако стойноста е true логина е задължителен и при изход се иска потвърждение.
        /// </summary>
        public bool EnforceLogin
        {
            get
            {
                return this.enforceLogin;
            }

            set
            {
                if (this.enforceLogin == value)
                {
                    return;
                }

                this.enforceLogin = value;

                this.OnPropertyChanged("EnforceLogin");
            }
        }

        public DelegateCommand<object> CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                    this.cancelCommand = new DelegateCommand<object>(this.Cancel, this.CanCancel);

                return this.cancelCommand;
            }
        }

        public DelegateCommand<object> ViewLoaded
        {
            get
            {
                // Created once on first access; when executed it raises MoveFocus with the name
                // Password.
                return this.viewLoaded ?? (this.viewLoaded = new DelegateCommand<object>(arg => this.OnMoveFocus("Password")));
            }
        }
        #endregion

        #region Commands' methods

        /// <summary>
        /// Login operation.
        /// </summary>        
        public override void LogIn(object param)
        {
            string message;

            var user = this.SelectedUser;
            // ValidateLogIn takes the user by reference and fills message for the failure dialog;
            // the id saved on success is read from SelectedUser, not from the returned user.
            LoginError loginResult = this.UsersService.ValidateLogIn(ref user, this.Password, out message);

            if (loginResult == LoginError.NoError)
            {
                // DialogResult is set before CloseCommand runs, so the page already reports
                // success when it closes.
                this.pageViewModel.DialogResult = true;
                this.pageViewModel.CloseCommand.Execute(this);
                this.SetLastLoggedUserId(this.SelectedUser.UserId);

                IPageManagerService shellManager = this.Container.Resolve<IPageManagerService>();

                // Removes all pages.
                shellManager.RemoveAll();
            }
            else
            {
                // Show validation information.
                this.Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                    message, Translator.GetString("strProductName"), MessageBoxButton.OK, MessageBoxImage.Hand);

                // Empty password if wrong pass.
                if (loginResult == LoginError.PasswordOrUserIncorrect)
                {
                    // Only this error clears the password and counts the attempt; any other
                    // failure just shows the message.
                    this.Password = string.Empty;
                    this.counter += 1;

                    // Example: three wrong passwords in a row take counter to 1, 2 and 3; the
                    // third exceeds 2, so the calling thread sleeps 5000 ms and the count restarts
                    // at 0.
                    if (this.counter > 2)
                    {
                        Thread.Sleep(5000);
                        this.counter = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Cancel validation.
        /// </summary>
        private bool CanCancel(object param)
        {
            return true;
        }

        /// <summary>
        /// Root page cancel. Close shell.
        /// </summary>        
        private void Cancel(object param)
        {
            // Without EnforceLogin the page closes at once with DialogResult false.
            if (!this.enforceLogin)
            {
                this.pageViewModel.DialogResult = false;
                this.pageViewModel.CloseCommand.Execute(this);
            }
            else
            {
                // With EnforceLogin the page closes only on a Yes answer; No leaves the login
                // open.
                if (this.Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                    Translator.GetString("strExit"), Translator.GetString("strProductName"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    this.pageViewModel.DialogResult = false;
                    this.pageViewModel.CloseCommand.Execute(this);
                }
            }
        }
        #endregion

        #region Private methods

        private void OnMoveFocus(string propertyName)
        {
            // Raising only when a handler is attached avoids invoking a null delegate when no view
            // listens.
            if (this.MoveFocus != null)
            {
                this.MoveFocus(this, new MoveFocusEventArgs(propertyName));
            }
        }

        protected override int? GetLastLoggedUserId()
        {
            // Unboxes the stored object: a null from the configuration service gives null, and a
            // value of any type other than int throws InvalidCastException.
            return (int?)this.Container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(LOGGEDUSERCONFIGURATIONKEY);
        }

        protected override void SetLastLoggedUserId(int id)
        {
            // Writes under the same key that GetLastLoggedUserId reads; LogIn calls this after
            // each successful validation.
            this.Container.Resolve<IConfigurationServiceBase>().SetLocalConfiguration(LOGGEDUSERCONFIGURATIONKEY, id);
        }
        #endregion
    }
}

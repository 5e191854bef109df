/*
 * Runs a log-in screen: a lazily filled list of users, a password string and a command that is
 * enabled only while a user is selected. Filling the list also picks a starting user, first the
 * active user and then the id returned by GetLastLoggedUserId. Choosing a different user clears
 * the password and makes the command check CanLogIn again. LogIn, GetLastLoggedUserId and
 * SetLastLoggedUserId are virtual and in this class do nothing or return null.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telbebex.Core.ViewModels.Users
{
    /// <summary>
    /// UserLogInBaseViewModel.
    /// </summary>
    public class UserLogInBaseViewModel : BaseViewModel
    {
        private ObservableCollection<IUser> usersList;
        private DelegateCommand<object> logInCommand;
        private IUser selectedUser;
        private string userPassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserLogInBaseViewModel"/> class.
        /// </summary>
        /// <param name="container">IUnityContainer.</param>
        public UserLogInBaseViewModel(IUnityContainer container)
        {
            this.Container = container;
            // Both services are resolved from the container at construction and used when the user
            // list is filled.
            this.UsersService = this.Container.Resolve<IUsersService>();
            this.UsersDbservice = this.Container.Resolve<IUsersDatabaseServiceBase>();
        }

        protected IUsersDatabaseServiceBase UsersDbservice { get; set; }

        protected IUsersService UsersService { get; set; }

        /// <summary>
        /// Gets or sets the selected user.
        /// </summary>
        public IUser SelectedUser
        {
            get
            {
                return selectedUser;
            }

            set
            {
                if (selectedUser == value)
                {
                    return;
                }

                // A new selection empties the typed password and re-checks whether the command is
                // enabled; reading LogInCommand builds it if it does not exist yet.
                selectedUser = value;
                OnPropertyChanged("SelectedUser");

                Password = string.Empty;
                this.LogInCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the user password string.
        /// </summary>
        public string Password
        {
            get
            {
                return userPassword;
            }

            set
            {
                if (userPassword == value)
                {
                    return;
                }

                userPassword = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets the user list.
        /// </summary>
        public ICollection<IUser> UsersList
        {
            get
            {
                if (usersList == null)
                {
                    // The collection is stored before InitUsers runs, so a later read of UsersList
                    // returns it instead of filling it again.
                    this.usersList = new ObservableCollection<IUser>();
                    this.InitUsers(usersList);
                }

                return usersList;
            }
        }

        /// <summary>
        /// Gets LogIn command.
        /// </summary>
        public DelegateCommand<object> LogInCommand
        {
            get
            {
                if (logInCommand == null)
                {
                    logInCommand = new DelegateCommand<object>(this.LogIn, this.CanLogIn);
                }

                return logInCommand;
            }
        }

        protected virtual void InitUsers(ICollection<IUser> users)
        {
            // When GetAllAdministratorsExceptDefault returns any entry, the user with UserId 1 is
            // left out; in both cases the list comes from GetUsersWithoutAuditor, sorted by Name.
            var allUsersWithoit1AndAuditor = this.UsersDbservice.GetAllAdministratorsExceptDefault().Count() > 0 ? this.UsersDbservice.GetUsersWithoutAuditor().Where(u => u.UserId != 1).OrderBy(user => user.Name) : this.UsersDbservice.GetUsersWithoutAuditor().OrderBy(user => user.Name);
            
            foreach (var user in allUsersWithoit1AndAuditor)
            {
                users.Add(user);
            }

            // A starting user is chosen only when none is selected yet and the list is not empty.
            if (selectedUser == null && users.Count() > 0)
            {
                // The active user is chosen only if Contains finds it in the list, using the
                // equality that IUser instances have.
                if (this.UsersService.ActiveUser != null && users.Contains(this.UsersService.ActiveUser))
                {
                    this.SelectedUser = this.UsersService.ActiveUser;
                    return;
                }

                // With no last id, the first user by name is chosen; with an id, the user who has
                // it, or null if no one matches; GetLastLoggedUserId is called again for each user
                // checked.
                this.SelectedUser = users.FirstOrDefault(user => !this.GetLastLoggedUserId().HasValue || user.UserId == this.GetLastLoggedUserId().Value);
            }
        }

        protected bool CanLogIn(object param)
        {
            // Enabled whenever a user is selected; the password is not looked at.
            return this.SelectedUser != null;
        }

        protected virtual int? GetLastLoggedUserId()
        {
            return null;
        }

        protected virtual void SetLastLoggedUserId(int id)
        {
        }

        /// <summary>
        /// LogIn method logs in the user.
        /// </summary>
        /// <param name="param">Null.</param>
        public virtual void LogIn(object param)
        {
        }
    }
}

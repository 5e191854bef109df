/*
 * Holds one user, or none when a user is still to be created, and passes the editing work to a
 * lazily built UserDetailsBaseViewModel. An edit goes through BeginEdit, then CancelEdit or
 * EndEdit, then Validate and SaveChanges. SaveChanges replaces the held user with whatever the
 * details view model returns, so IsNew follows that result. CreateUserDetails and
 * CreateUserDetailsHelper are virtual so subclasses can supply their own types. The nested
 * UserDetailsHelper keeps a copy of the name and password fields that can be written back onto a
 * details view model.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Unity;
using System;
using System.Collections.Generic;

namespace Telbebex.Core.ViewModels.Users
{
    public class UserBaseViewModel : BaseViewModel
    {
        private IUser user;
        private int newUserId;
        private UserDetailsBaseViewModel userDetails;

        public UserBaseViewModel(IUser user, IUserHelper userhelper, IUnityContainer container)
        {
            this.Container = container;
            // The user database service is taken from the container rather than from a parameter,
            // and it is later handed to the details view model.
            this.UsersService = container.Resolve<IUsersDatabaseServiceBase>();
            this.UserHelper = userhelper;
            this.user = user;
            // A new user gets a random id from Random.Next, which lies between zero and
            // int.MaxValue minus one and is exposed as NewUserId; for an existing user NewUserId
            // stays zero.
            if (IsNew)
            {
                Random rand = new Random();
                newUserId = rand.Next();
            }
        }

        protected IUsersDatabaseServiceBase UsersService { get; set; }

        protected IUserHelper UserHelper { get; set; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        public string Name
        {
            // Reading Name builds the details view model if it does not exist yet.
            get { return UserDetails.Name; }
        }

        /// <summary>
        /// Gets the id of the new user.
        /// </summary>
        public int NewUserId
        {
            get { return newUserId; }
        }

        /// <summary>
        /// Gets or sets the detail information about the user.
        /// </summary>
        public UserDetailsBaseViewModel UserDetails
        {
            get
            {
                // Built on first read through the virtual CreateUserDetails, so a subclass's
                // details type is used from the start.
                if (this.userDetails == null)
                {
                    this.userDetails = this.CreateUserDetails();
                }

                return this.userDetails;
            }

            set
            {
                // Compared by reference; assigning the same instance raises no notice.
                if (value != userDetails)
                {
                    this.userDetails = value;
                    this.OnPropertyChanged(nameof(this.UserDetails));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ViewModel is for a new user.
        /// </summary>
        public bool IsNew
        {
            get { return user == null; }
        }

        /// <summary>
        /// Gets the user viewModel.
        /// </summary>
        public IUser User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Creates a new <see cref="UserDetailsHelper"/> for the current view-model.
        /// </summary>
        /// <returns>Returns subclass of <see cref="UserDetailsHelper"/>.</returns>
        protected virtual UserDetailsHelper CreateUserDetailsHelper()
        {
            return new UserDetailsHelper();
        }

        /// <summary>
        /// Creates a new <see cref="UserDetailsBaseViewModel"/> for the current view-model.
        /// </summary>
        /// <returns>Returns subclass of <see cref="UserDetailsBaseViewModel"/>.</returns>
        protected virtual UserDetailsBaseViewModel CreateUserDetails()
        {
            // The details view model receives the current user; a null user puts it in new-user
            // mode with empty fields.
            return new UserDetailsBaseViewModel(this.Container, this.UsersService, this.user);
        }

        public virtual void BeginEdit()
        {
            // Setting IsEditing to true also moves focus to the Code field through the details'
            // Focus hook.
            this.UserDetails.IsEditing = true;
        }

        public virtual void CancelEdit()
        {
            // Cancelling only drops the details' cached role list; edited field values stay as
            // they are, and IsEditing is not reset.
            this.UserDetails.EndEdit();
        }

        public void EndEdit()
        {
            // Both flags are cleared before the details drop their cached role list.
            this.UserDetails.IsEditing = false;
            this.UserDetails.IsNewlyAdded = false;
            this.UserDetails.EndEdit();
        }

        public virtual void SaveChanges(IUsersDatabaseServiceBase usersDatabaseService)
        {
            // A deleted user is not saved, and the held user reference stays unchanged.
            if (this.UserDetails.IsDeleted)
            {
                return;
            }

            // The returned user replaces the held one; the base details save returns the user it
            // was built with.
            this.user = UserDetails.SaveChanges(usersDatabaseService);
        }

        public virtual List<ValidationResult> Validate(bool checkDatabaseForDuplicates)
        {
            List<ValidationResult> retVal = new List<ValidationResult>();
            // Detail checks always run; the database duplicate check runs only when the caller
            // asks for it.
            retVal.AddRange(this.UserDetails.Validate());
            if (checkDatabaseForDuplicates)
            {
                retVal.AddOnError(this.CheckDatabaseForDuplicates());
            }

            return retVal;
        }

        public ValidationResult CheckDatabaseForDuplicates()
        {
            // Returns NoError in this class whatever the data.
            return ValidationResult.NoError;
        }

        /// <summary>
        /// Keeps a copy of the name and both password fields so they can be written back onto a
        /// details view model later.
        /// </summary>
        protected class UserDetailsHelper
        {
            private string name;
            private string password;
            private string confirmPassword;

            public virtual void RememberUserDetails(UserDetailsBaseViewModel viewModel)
            {
                // Takes a copy of the current name, password and confirmation; a later
                // ReloadOldUserDetails restores exactly these three fields.
                this.name = viewModel.Name;
                this.password = viewModel.Password;
                this.confirmPassword = viewModel.ConfirmPassword;
            }

            public virtual void ReloadOldUserDetails(UserDetailsBaseViewModel viewModel)
            {
                // Writing through the setters raises a change notice for each field whose value
                // differs from the current one.
                viewModel.Name = this.name;
                viewModel.Password = this.password;
                viewModel.ConfirmPassword = this.confirmPassword;
            }
        }
    }
}

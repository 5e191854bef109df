/*
 * Holds the editable fields of one user and checks them. A null user means a new user with empty
 * fields. Otherwise the constructor copies the stored values, sets the confirmation to the stored
 * password and looks up the role by UserRoleId in UserRoles. Each field setter skips unchanged
 * values and otherwise raises a change notice with a second argument of true. Validate runs the
 * name, code, password and occupation checks in that order and gathers every result that is not
 * NoError into one reused list. The selectable roles are cached, and EndEdit clears that cache so
 * the next read queries again.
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
using System.Linq;
using System.Text.RegularExpressions;

namespace Telbebex.Core.ViewModels.Users
{
    /// <summary>
    /// UserDetailsViewMode.
    /// </summary>
    public class UserDetailsBaseViewModel : BaseViewModel
    {
        protected string name;
        protected string code;
        protected string password;
        protected string occupation;
        protected string confirmPassword;
        protected string privateId;
        protected string externalId;
        protected IUserRole selectedUserRole;
        protected IUser user;
        protected List<IUserRole> userRoles;
        /// <summary>
        /// Fetched once in the constructor and used only by IsTheOnlyNonDefaultAdministrator.
        /// </summary>
        protected IUserRole administratorsUserRole;
        protected bool isEditing;
        protected bool isDeleted;
        protected IUsersDatabaseServiceBase usersDbService;
        protected IUsersService usersService;

        /// <summary>
        /// Reused by every Validate call and returned as is, so a list a caller kept from an
        /// earlier call is cleared and refilled by the next call.
        /// </summary>
        protected List<ValidationResult> res;
        protected ValidationResult tmpRes;

        public UserDetailsBaseViewModel(IUnityContainer container, IUsersDatabaseServiceBase usersDbService, IUser user, IUserHelper userHelper = null)
        {
            this.Container = container;
            this.user = user;
            this.administratorsUserRole = usersDbService.GetAdministratorsRole();
            // The field must be assigned before the block below, because UserRoles reads
            // this.usersDbService.
            this.usersDbService = usersDbService;
            if (!this.IsNew)
            {
                this.name = user.Name;
                // The match is searched only within the filtered UserRoles, so if the user's role
                // is filtered out, selectedUserRole stays null.
                this.selectedUserRole = this.UserRoles.Where(ur => ur.UserRoleId == user.UserRoleId).FirstOrDefault();
                this.code = user.Code;
                this.password = user.Password;
                // The confirmation starts equal to the stored password, so an untouched existing
                // user passes the match check.
                this.confirmPassword = this.password;
                this.privateId = user.PrivateId;
                this.externalId = user.ExternalId;
                this.occupation = user.Occupation;
            }

            // isDeleted already defaults to false, so this call returns early in the setter and
            // raises no notice.
            this.IsDeleted = false;
            this.IsNewlyAdded = false;
            this.res = new List<ValidationResult>();
        }

        /// <summary>
        /// Gets or sets the first name of the User.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Equal values return early, so no notice is raised; the same pattern applies to
                // every string field below.
                if (name == value)
                {
                    return;
                }

                name = value;
                this.OnPropertyChanged(nameof(Name), true);
            }
        }

        /// <summary>
        /// Gets or sets the short name of the User.
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                if (code == value)
                {
                    return;
                }

                code = value;
                this.OnPropertyChanged(nameof(Code), true);
            }
        }

        /// <summary>
        /// Gets or sets the profession of the User.
        /// </summary>
        public string Occupation
        {
            get
            {
                return occupation;
            }

            set
            {
                if (occupation == value)
                {
                    return;
                }

                occupation = value;
                this.OnPropertyChanged(nameof(Occupation), true);
            }
        }

        /// <summary>
        /// Gets or sets the Password of the User.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                if (password == value)
                {
                    return;
                }

                password = value;
                this.OnPropertyChanged(nameof(Password), true);
            }
        }

        /// <summary>
        /// Gets or sets the Confirm Password of the User.
        /// </summary>
        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }

            set
            {
                if (confirmPassword == value)
                {
                    return;
                }

                confirmPassword = value;
                this.OnPropertyChanged(nameof(ConfirmPassword), true);
            }
        }

        /// <summary>
        /// Gets or sets the PrivateId of the User.
        /// </summary>
        public string PrivateId
        {
            get
            {
                return privateId;
            }

            set
            {
                if (privateId == value)
                {
                    return;
                }

                privateId = value;
                this.OnPropertyChanged(nameof(PrivateId), true);
            }
        }

        /// <summary>
        /// Gets or sets the ExternalId of the User.
        /// </summary>
        public string ExternalId
        {
            get
            {
                return externalId;
            }

            set
            {
                if (externalId == value)
                {
                    return;
                }

                externalId = value;
                this.OnPropertyChanged(nameof(ExternalId), true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the User is the only default administrator.
        /// </summary>
        public bool IsTheOnlyNonDefaultAdministrator
        {
            get
            {
                // True when the selected role equals the administrators role under the service's
                // AreEqual rule; a null selection is passed to AreEqual unchanged.
                return this.usersDbService.AreEqual(this.SelectedUserRole, administratorsUserRole);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the currently edited User is new.
        /// </summary>
        public bool IsNew
        {
            get { return user == null; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the User was just added in this session.
        /// </summary>
        public bool IsNewlyAdded { get; set; }

        /// <summary>
        /// Gets a collection of User.
        /// </summary>
        public IList<IUserRole> UserRoles
        {
            get
            {
                if (this.userRoles == null)
                {
                    // With an IUsersService registered, only roles whose Level is at least the
                    // active user's role Level are offered, so an active role of Level 2 keeps
                    // Levels 2, 3 and higher; read-only roles are always dropped.
                    if (this.UsersService != null)
                    {
                        this.userRoles = this.usersDbService
                            .GetAllGroups()
                            .Where(u => u.Level >= this.UsersService.ActiveUser.UserRole.Level && !u.IsReadOnly)
                            .ToList();
                    }
                    else
                    {
                        this.userRoles = this.usersDbService.GetAllGroups()
                            .Where(u => !u.IsReadOnly)
                            .ToList();
                    }
                }

                return this.userRoles;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether currently is the model editing.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return this.isEditing;
            }

            set
            {
                // Entering edit mode moves focus to Code through OnMoveFocus; leaving it only
                // stores the flag.
                this.isEditing = value;
                if (this.isEditing)
                {
                    this.Focus();
                }
            }
        }

        /// <summary>
        /// Gets the UsersService.
        /// </summary>
        public IUsersService UsersService
        {
            get
            {
                // Resolved only if registered; while nothing is registered it stays null, and the
                // registration check runs again on each read.
                if (usersService == null &&
                    Container.IsRegistered<IUsersService>())
                {
                    usersService = Container.Resolve<IUsersService>();
                }

                return usersService;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the User is deleted.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }

            set
            {
                if (this.isDeleted == value)
                {
                    return;
                }

                this.isDeleted = value;
                this.OnPropertyChanged(nameof(this.IsDeleted), true);
            }
        }

        /// <summary>
        /// Gets or sets the selected User.
        /// </summary>
        public IUserRole SelectedUserRole
        {
            get
            {
                return this.selectedUserRole;
            }

            set
            {
                // Only a different reference is stored; the notice that follows is raised under
                // the name SelectedGroup.
                if (this.selectedUserRole == value)
                {
                    return;
                }

                this.selectedUserRole = value;
                this.OnPropertyChanged("SelectedGroup", true);
            }
        }

        public IList<GroupWrapperViewModel<IUserRole>> Groups => null;

        public GroupWrapperViewModel<IUserRole> SelectedGroup { get; set; }

        /// <summary>
        /// ValidateFirstName.
        /// </summary>
        /// <returns>ValidationResult.</returns>
        protected ValidationResult ValidateName()
        {
            // The name is checked only after a change, so an unedited user passes this step.
            if (!IsChanged)
            {
                return ValidationResult.NoError;
            }

            if (string.IsNullOrEmpty(Name))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strUserNameIsEmpty"), null);
            }
            // Names are compared case-sensitively against every other user; for a new user,
            // user?.UserId is null and never equals a stored id, so any user with that name
            // counts.
            if (this.usersDbService.GetUsers().Any(u => (u.Name.Equals(this.Name)) && (u.UserId != this.user?.UserId)))
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strUserNameExist"), null);
            }

            ValidateNameLenght();
            return ValidationResult.NoError;
        }

        protected virtual ValidationResult ValidateNameLenght()
        {
            // Split with no arguments splits on white space, so "Ann Lee" gives two parts and
            // fails, while "Ann Mary Lee" gives three and passes.
            if (Name.Split().Length < 3)
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strUserNameLenghtValidation"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateCode()
        {
            if (string.IsNullOrEmpty(this.Code))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strCodeIsEmpty"));
            }

            // Exactly four characters are needed; "AB1" and "AB123" both fail.
            if (this.Code.Length != 4)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strUserCodeLenght"));
            }

            // The service is resolved from the container here; a new user clashes with any user
            // that has this code, and an existing user only with other users.
            if (Container.Resolve<IUsersDatabaseServiceBase>().GetUsers().Any(u => u.Code == this.Code && (this.IsNew || (!this.IsNew && !(u.UserId == this.user.UserId)))))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strDuplicateUserCode"));
            }

            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateOccupation()
        {
            if (string.IsNullOrEmpty(this.Occupation))
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strOccupationIsEmpty"));
            }

            return ValidationResult.NoError;
        }

        protected virtual ValidationResult ValidateLocation()
        {
            return ValidationResult.NoError;
        }

        public ValidationResult ValidateUserPassword()
        {
            // Both fields empty gives only a noncritical result; after that, the checks return the
            // first failure in this order: lower case, upper case, digit, other character, length,
            // match.
            if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(ConfirmPassword))
            {
                return new ValidationResult(ErrorLevel.Noncritical, Translator.GetString("strUserPasswordMissing"));
            }

            if (string.IsNullOrEmpty(this.Password) || !Regex.Match(this.Password, @"(?=.*[a-z])|(?=.*[а-я]).+$", RegexOptions.ECMAScript).Success)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPasswordDoesntHaveLowerLetter"));
            }

            if (!Regex.Match(this.Password, @"(?=.*[A-Z])|(?=.*[А-Я]).+$", RegexOptions.ECMAScript).Success)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPasswordDoesntHaveUpperLetter"));
            }

            if (!Regex.Match(this.Password, @"(?=.*[0-9]).+$", RegexOptions.ECMAScript).Success)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPasswordDoesntHaveDigit"));
            }

            // A password made up only of the listed letters and digits fails here, so "Abc123"
            // fails while "Abc12!" passes.
            if (Regex.Match(this.Password, "^[a-zA-Z0-9а-яА-Я]*$", RegexOptions.IgnoreCase).Success)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPasswordDoesntHaveSpecialCharacter"));
            }

            // Length is checked after the content rules, so a one-letter "a" first reports a
            // missing upper-case letter.
            if (Password.Length < 6)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPasswordLength"));
            }

            // Compared with the string != operator, so the two must match exactly, case included.
            if (this.Password != this.ConfirmPassword)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strUserPasswordsDontMatch"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Empty here; subclasses override it to move focus to the named property.
        /// </summary>
        protected virtual void OnMoveFocus(string property)
        {
        }

        public void Focus()
        {
            OnMoveFocus(nameof(this.Code));
        }

        public virtual IUser SaveChanges(IUsersDatabaseServiceBase usersDatabaseService)
        {
            // Writes nothing to the database; it only clears the change flag and returns the user
            // it was built with, which is null for a new user.
            this.IsChanged = false;
            return user;
        }

        public virtual List<ValidationResult> Validate()
        {
            this.res.Clear();
            // Every check runs, and each failure is added, so one call can report several errors
            // at once.
            this.tmpRes = ValidateName();
            if (tmpRes.ErrorLevel != ErrorLevel.NoError)
            {
                this.res.Add(tmpRes);
            }

            this.tmpRes = ValidateCode();
            if (tmpRes.ErrorLevel != ErrorLevel.NoError)
            {
                this.res.Add(tmpRes);
            }

            this.tmpRes = ValidateUserPassword();
            if (tmpRes.ErrorLevel != ErrorLevel.NoError)
            {
                this.res.Add(tmpRes);
            }

            this.tmpRes = ValidateOccupation();
            if (tmpRes.ErrorLevel != ErrorLevel.NoError)
            {
                this.res.Add(tmpRes);
            }

            return this.res;
        }

        public void EndEdit()
        {
            // Dropping the cache makes the next UserRoles read query the database and the active
            // user's level again.
            this.userRoles = null;
        }
    }
}

/*
 * Drives a settings page where the user enters a SQL server, user name and password, then picks a
 * company database from a catalog or creates a new one, and finally commits the choice. The
 * constructor loads the stored connection values. After that, each accepted change to server, user
 * or password revalidates the connection through a scripting service built from the typed values
 * and points the catalog service at it. The database list and the selection are cached in fields
 * and rebuilt lazily whenever they are set to null; a failed load turns the list into one
 * placeholder entry with ProductId -1 that carries the translated error text. ApplyChanges
 * validates the chosen database, stores the settings, reinitializes both data contexts and signs a
 * user in, while CancelChanges points the catalog service back at the stored connection.
 */
namespace Telbebex.Framework.Configuration.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telbebex.Core.Common;
    using Telbebex.Core.Cryptography;
    using Telbebex.Core.Events;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.DatabaseServices;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.Services;
    using Telbebex.Core.Validation;
    using Telbebex.Framework.Core.Common;
    using Telbebex.Framework.Core.Helpers.Extensions;
    using Telbebex.Framework.Core.Interfaces.Common;
    using Telbebex.Framework.Core.Interfaces.DatabaseServices;
    using Telbebex.Framework.Core.Interfaces.Services;
    using Telbebex.Framework.Core.Interfaces.UI;
    using Telbebex.Framework.Core.ViewModels;
    using Telbebex.Prism.Events;
    using Unity;
using Unity.Resolution;

    using Microsoft.Practices.Composite.Presentation.Commands;

    #endregion Using Directives

    /// <summary>
    /// Represents a View Model for <see cref="DatabaseSettingsView"/>.
    /// </summary>
    public class DatabaseSettingsViewModel : BasePageViewModel, IDatabaseSettingsPage
    {
        #region Fields

        /// <summary>
        /// Holds the persisted server, user, encrypted password and catalog, and supplies the
        /// connection strings used by ApplyChanges and CancelChanges.
        /// </summary>
        private IConfigurationServiceBase service;

        /// <summary>
        /// Null means no choice yet; the SelectedDatabase getter then picks a default.
        /// </summary>
        private ITelbebexDatabase selectedDatabase;

        /// <summary>
        /// Cached list; null makes AvailableDatabases reload on its next read.
        /// </summary>
        private List<ITelbebexDatabase> availableDatabases;

        private string newCompanyName;

        private string serverName;

        private string userName;

        private string password;

        private DelegateCommand<object> refreshDatabasesCatalogCommand;

        private DelegateCommand<object> createNewCompanyCommand;

        private DelegateCommand<object> serverNameChangedCommand;

        private DelegateCommand<object> userNameChangedCommand;

        private DelegateCommand<object> passwordChangedCommand;

        /// <summary>
        /// Starts true so the stored catalog can be preselected before any connection check has
        /// run.
        /// </summary>
        private bool validConnection = true;

        private bool canRefreshDatabasesCatalog;

        private bool connectionFailMode = false;

        private bool createNewDatabaseOnly = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseSettingsViewModel"/> class.
        /// </summary>
        /// <param name="container">Unity container</param>
        /// <param name="service">Local configuration service</param>
        public DatabaseSettingsViewModel(IUnityContainer container, IConfigurationServiceBase service)
            : base(container)
        {
            // Keeps the ServerName, UserName and Password setters from running a connection check
            // while the stored values are loaded below.
            IsInitializing = true;

            DisplayName = Translator.GetString("strDatabase");
            this.service = service;

            // The values come from the stored local configuration; the password is kept encrypted
            // there and decrypted here for editing.
            ServerName = service.GetLocalConfiguration(ConfigurationKeyBase.Server) as String;
            UserName = service.GetLocalConfiguration(ConfigurationKeyBase.UserName) as String;
            Password = Cryptography.Decrypt((String)service.GetLocalConfiguration(ConfigurationKeyBase.Password));
            // IsChanged is cleared after loading so the page starts unchanged, whatever the
            // setters recorded.
            IsChanged = false;

            IsInitializing = false;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the service
        /// </summary>
        protected IConfigurationServiceBase Service
        {
            get { return service; }
        }

        /// <summary>
        /// Gets or sets the selected database.
        /// </summary>
        /// <value>The selected database.</value>
        public ITelbebexDatabase SelectedDatabase
        {
            get
            {
                // A null field means no choice yet, so a default is picked on read. Reading
                // AvailableDatabases may load the list and, on failure, call SetError, which can
                // set ValidConnection to false before the check below.
                if (selectedDatabase == null)
                {
                    if (AvailableDatabases.Count > 0)
                    {
                        // The stored catalog name is looked up only while the connection works;
                        // with list [A, B] and stored catalog B, B is selected.
                        if (ValidConnection)
                        {
                            var catalog = service.GetLocalConfiguration(ConfigurationKeyBase.Catalog).ToString();
                            selectedDatabase = AvailableDatabases.Where(c => c.Name == catalog).FirstOrDefault();
                        }

                        // Falls back to the first entry when the stored name isn't in the list or
                        // the connection failed, which after SetError is the error placeholder.
                        // With an empty list the result stays null.
                        if (selectedDatabase == null)
                            selectedDatabase = AvailableDatabases[0];
                    }
                }

                return selectedDatabase;
            }
            set
            {
                // Assigning the same instance is ignored, so no change notification is raised.
                if (value == selectedDatabase)
                    return;

                selectedDatabase = value;
                OnPropertyChanged("SelectedDatabase", true);
            }
        }

        /// <summary>
        /// Gets the available Telbebex databases.
        /// </summary>
        /// <value>The available databases.</value>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Database Exceptions")]
        public List<ITelbebexDatabase> AvailableDatabases
        {
            get
            {
                // Loaded once and cached until CleanAvailableDatabases, RefreshDatabaseConnection
                // or SetError replaces the field.
                if (availableDatabases == null)
                {
                    try
                    {
                        var databasesService = Container.Resolve<ITelbebexDatabasesCatalogService>();
                        var desktopProductIdentifiers = Container.Resolve<IDesktopProductIdentifiers>();
                        // Only databases for the running desktop product are requested, sorted by
                        // company name.
                        availableDatabases = databasesService.GetAll(desktopProductIdentifiers.ProductId).
                            OrderBy(ad => ad.CompanyName).ToList();
                    }
                    catch (SqlException exception)
                    {
                        // A direct SqlException carries its error number, which is cast straight
                        // into the error enum.
                        SqlConnectionErrorType errorType = (SqlConnectionErrorType)exception.Number;
                        SetError(errorType);
                    }
                    catch (EntityException exception)
                    {
                        // Wrapped errors are unwrapped by GetSqlExceptionCode, which falls back to
                        // VisibleProcessing when no SqlException is inside.
                        SqlConnectionErrorType errorType = GetSqlExceptionCode(exception);
                        SetError(errorType);
                    }
                    catch (Exception exception)
                    {
                        // Any other exception goes through the same unwrapping, so a failure with
                        // no inner SqlException is reported as VisibleProcessing.
                        SqlConnectionErrorType errorType = GetSqlExceptionCode(exception);
                        SetError(errorType);
                    }

                    if (availableDatabases == null)
                        availableDatabases = new List<ITelbebexDatabase>();
                }

                // After a caught failure SetError has already filled availableDatabases with a
                // single placeholder entry, or, for an error of the chosen database, the list is
                // empty, so callers get a list rather than null.
                return availableDatabases;
            }
        }

        public virtual string NewCompanyName
        {
            // Never returns null, so callers can call Trim on it without a check.
            get { return newCompanyName ?? String.Empty; }
            set
            {
                if (newCompanyName == value)
                    return;
                newCompanyName = value;

                OnPropertyChanged("NewCompanyName");
                if (!IsInitializing)
                {
                    // The create command's CanExecute depends on the trimmed name, so it is
                    // re-evaluated on each edit.
                    RefreshButtonsState();
                }
            }
        }

        public string ServerName
        {
            get { return serverName; }
            set
            {
                if (serverName == value)
                    return;

                serverName = value;
                OnPropertyChanged("ServerName", true);

                if (!IsInitializing)
                {
                    // Each accepted edit revalidates against the server right away, on the calling
                    // thread, using the typed values rather than the stored ones.
                    RefreshDatabaseConnection();
                }
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName == value)
                    return;

                userName = value;
                OnPropertyChanged("UserName", true);

                if (!IsInitializing)
                {
                    RefreshDatabaseConnection();
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password == value)
                    return;

                password = value;
                OnPropertyChanged("Password", true);

                if (!IsInitializing)
                {
                    RefreshDatabaseConnection();
                }
            }
        }

        public bool ConnectionFailMode
        {
            get { return connectionFailMode; }
            set
            {
                // Set without an equality check, so every assignment raises a notification. When
                // true, IsDatabaseChanged reports a change even if all values match the stored
                // ones.
                connectionFailMode = value;
                OnPropertyChanged("ConnectionFailMode");
            }
        }

        public bool ValidConnection
        {
            get { return validConnection; }
            set
            {
                // Both commands' CanExecute predicates read this flag, hence the refresh below.
                validConnection = value;

                RefreshButtonsState();
            }
        }

        public bool CanRefreshDatabasesCatalog
        {
            get { return canRefreshDatabasesCatalog; }
            set
            {
                // Keeps the catalog refresh command enabled after errors that SetError treats as
                // retryable, even while ValidConnection is false.
                canRefreshDatabasesCatalog = value;
                RefreshButtonsState();
            }
        }

        /// <summary>
        /// When true, CreateNewDatabase applies the settings right after a successful creation.
        /// </summary>
        public bool CreateNewDatabaseOnly
        {
            get { return createNewDatabaseOnly; }

            set { createNewDatabaseOnly = value; }
        }

        public DelegateCommand<object> RefreshDatabasesCatalogCommand
        {
            get
            {
                if (refreshDatabasesCatalogCommand == null)
                {
                    // Enabled when the connection works or the last error was retryable. After
                    // AccessDenied both flags are false, so the command is disabled.
                    refreshDatabasesCatalogCommand = new DelegateCommand<object>(RefreshAvailableDatabases, c => ValidConnection || CanRefreshDatabasesCatalog);
                }

                return refreshDatabasesCatalogCommand;
            }
        }

        public DelegateCommand<object> CreateNewCompanyCommand
        {
            get
            {
                if (createNewCompanyCommand == null)
                {
                    // Runs creation without a transfer service, so no entities are transferred
                    // afterwards.
                    createNewCompanyCommand = new DelegateCommand<object>(
                        c => CreateNewDatabase(null),
                        c => ValidConnection && !String.IsNullOrEmpty(NewCompanyName.Trim()));
                }

                return createNewCompanyCommand;
            }
        }

        public DelegateCommand<object> ServerNameChangedCommand
        {
            get
            {
                if (serverNameChangedCommand == null)
                {
                    // Only re-raises the change notification; the value is not touched and no
                    // connection check runs.
                    serverNameChangedCommand = new DelegateCommand<object>(arg => OnPropertyChanged("ServerName"));
                }

                return serverNameChangedCommand;
            }
        }

        public DelegateCommand<object> UserNameChangedCommand
        {
            get
            {
                if (userNameChangedCommand == null)
                {
                    userNameChangedCommand = new DelegateCommand<object>(arg => OnPropertyChanged("UserName"));
                }

                return userNameChangedCommand;
            }
        }

        public DelegateCommand<object> PasswordChangedCommand
        {
            get
            {
                if (passwordChangedCommand == null)
                {
                    passwordChangedCommand = new DelegateCommand<object>(arg => OnPropertyChanged("Password"));
                }

                return passwordChangedCommand;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the database connection error.
        /// </summary>
        /// <param name="connectionError">The type.</param>
        public void SetError(SqlConnectionErrorType connectionError)
        {
            // Every error marks the page changed and first clears both flags, then re-enables them
            // according to the error type.
            IsChanged = true;
            ValidConnection = false;
            CanRefreshDatabasesCatalog = false;

            // These four errors concern the chosen database rather than the server, so the
            // connection stays usable and the current list is left as it is.
            if (connectionError == SqlConnectionErrorType.DatabaseUpdateError
                || connectionError == SqlConnectionErrorType.DatabaseAccessError
                || connectionError == SqlConnectionErrorType.ValidationError
                || connectionError == SqlConnectionErrorType.DatabaseNotFound)
            {
                ValidConnection = true;
            }
            else
            {
                // Server-unreachable errors allow a retry through the refresh command; others,
                // such as AccessDenied, leave it disabled.
                if (connectionError == SqlConnectionErrorType.VisibleProcessing
                    || connectionError == SqlConnectionErrorType.ServerNotConnected)
                {
                    CanRefreshDatabasesCatalog = true;
                }

                // The list is replaced before any notification, so a listener that re-reads it
                // gets the placeholder rather than triggering another load.
                availableDatabases = new List<ITelbebexDatabase>();
                var database = Container.Resolve<ITelbebexDatabase>();

                // The placeholder's CompanyName holds the translated error, so the database
                // selector shows the reason in place of a company.
                switch (connectionError)
                {
                    case SqlConnectionErrorType.ServerNotConnected:
                        database.CompanyName = Translator.GetString("strComputerInaccessible");
                        break;
                    case SqlConnectionErrorType.AccessDenied:
                    case SqlConnectionErrorType.InvalidUserId:
                        database.CompanyName = Translator.GetString("strInvalidNameOrPassword");
                        break;
                    case SqlConnectionErrorType.VisibleProcessing:
                        database.CompanyName = Translator.GetString("strSqlServerInaccessible");
                        break;
                    default:
                        database.CompanyName = Translator.GetString("strDatabaseConnectionError");
                        break;
                }

                // ProductId -1 marks the placeholder; RefreshAvailableDatabases and
                // ValidateDatabase test for it.
                database.ProductId = -1;
                availableDatabases.Add(database);
                OnPropertyChanged("AvailableDatabases");

                // Clearing the selection lets the SelectedDatabase getter pick the placeholder,
                // since ValidConnection is false here.
                selectedDatabase = null;
                OnPropertyChanged("SelectedDatabase");
            }
        }

        public virtual bool ApplyChanges()
        {
            // With nothing edited, this succeeds without touching the configuration.
            if (!IsChanged)
                return true;

            // When IsChanged is set but server, user, password and catalog all match the stored
            // ones, this block is skipped and the flag is simply cleared.
            if (IsDatabaseChanged)
            {
                var scriptingService = GetApplicationDatabaseScriptingService();
                SqlConnectionErrorType connectionError = SqlConnectionErrorType.NoProcessing;

                Container.Resolve<IMainWindowService>().OnMouseBusy(true);
                // The server connection is checked first, and the database only when that passes;
                // both checks use the typed credentials.
                bool success = scriptingService.ValidateConnection(SelectedDatabase.Name);
                if (success)
                    success = scriptingService.ValidateDatabaseConnection(SelectedDatabase.Name);

                Container.Resolve<IMainWindowService>().OnMouseBusy(false);

                // Only four error types get a message; any other failure returns false silently.
                // IsChanged stays set, so the page remains dirty.
                if (!success)
                {
                    connectionError = scriptingService.ConnectionError;
                    if (connectionError == SqlConnectionErrorType.ValidationError)
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strDBInaccessibleError"), Translator.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else if (connectionError == SqlConnectionErrorType.DatabaseAccessError)
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strDBIncompatibleError"), Translator.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else if (connectionError == SqlConnectionErrorType.DatabaseUpdateError)
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strDBUpdateFailed"), Translator.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    else if (connectionError == SqlConnectionErrorType.ServerConnectionError)
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strSqlServerAccessDenied"), Translator.GetString("strError"), MessageBoxButton.OK, MessageBoxImage.Hand);

                    return false;
                }

                // Open pages are removed on the UI thread before the stored connection changes.
                this.UiInvoke(
                    new Action(() => Container.Resolve<IPageManagerService>().ForceRemoveAll()));

                // Change configuration
                service.SetLocalConfiguration(ConfigurationKeyBase.Server, ServerName);
                service.SetLocalConfiguration(ConfigurationKeyBase.UserName, UserName);
                // The password is stored encrypted, matching how the constructor decrypts it and
                // how IsDatabaseChanged compares it.
                service.SetLocalConfiguration(ConfigurationKeyBase.Password, Cryptography.Encrypt(Password));
                service.SetLocalConfiguration(ConfigurationKeyBase.Catalog, SelectedDatabase.Name);

                // Reinitializer service context for DatabasesCatalog
                var databasesService = Container.Resolve<ITelbebexDatabasesCatalogService>();
                // The connection strings are read after the new values are stored, and both
                // contexts are rebuilt from them.
                databasesService.ReinitializeContext(service.DatabasesCatalogConnectionString);

                // Reinitializer service context for TelbebexDatabase
                var telbebexDatabaseService = Container.Resolve<IDesktopApplicationDatabaseService>();
                telbebexDatabaseService.ReinitializeContext(service.ApplicationConnectionString);

                // Resets the recorded connection state to NoProcessing, the value this class
                // treats as success.
                service.DatabaseConnectionState = SqlConnectionErrorType.NoProcessing;

                var activeCompany = Container.Resolve<IConfigurationServiceBase>().GetActiveCompany();
                // Listeners are told about the company of the new connection before any user signs
                // in.
                Container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Publish(activeCompany);

                var usersService = this.Container.Resolve<IUsersDatabaseServiceBase>();
                var userProvider = this.Container.Resolve<IUsersService>();
                // With several users a login is required. Cancelling it returns false after the
                // configuration has already been stored, and IsChanged is left set.
                if (usersService.GetUsers().Count() > 1)
                {
                    if (!userProvider.OpenLoginWindow(true))
                        return false;
                }
                else
                {
                    // A single user becomes active without a login. This branch expects at least
                    // one user, since First throws on an empty sequence.
                    userProvider.ActiveUser = usersService.GetUsers().First();
                }

                // Confirms the switch, naming the selected company and the server.
                Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                    String.Format(Translator.GetString("strActiveCompanyInfo"), SelectedDatabase.CompanyName, ServerName),
                    Translator.GetString("strInfo"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }

            IsChanged = false;

            return true;
        }

        public void CleanAvailableDatabases()
        {
            // Null fields make both getters rebuild on their next read: the list is fetched again
            // and the default selection is chosen anew.
            availableDatabases = null;
            OnPropertyChanged("AvailableDatabases");

            selectedDatabase = null;
            OnPropertyChanged("SelectedDatabase");
        }

        private SqlConnectionErrorType GetSqlExceptionCode(Exception exception)
        {
            // Starts at the given exception but only inspects inner exceptions, so a top-level
            // SqlException is not matched here.
            var innerException = exception;

            while (true)
            {
                var sqlException = innerException.InnerException as SqlException;
                if (sqlException != null)
                {
                    // The first SqlException down the chain wins. For an EntityException wrapping
                    // another exception that wraps a SqlException with number N, the result is N
                    // cast to the enum.
                    return (SqlConnectionErrorType)(sqlException.Number);
                }

                if (innerException.InnerException == null)
                    break;

                innerException = innerException.InnerException;
            }

            // With no SqlException anywhere the result is VisibleProcessing, which SetError treats
            // as retryable.
            return SqlConnectionErrorType.VisibleProcessing;
        }

        private void RefreshAvailableDatabases(object param)
        {
            // The busy cursor is cleared in the finally block, including on the early return
            // below.
            Container.Resolve<IMainWindowService>().OnMouseBusy(true);
            try
            {
                // A placeholder in the list means the last load failed, so the application data
                // context is registered before the catalog is refreshed.
                if (availableDatabases.Any(db => db.ProductId == -1))
                {
                    string errorMessage;
                    var error = Container.Resolve<IDesktopApplicationDatabaseService>().TryRegisterApplicationDataContext(out errorMessage);
                    if (error != SqlConnectionErrorType.NoProcessing)
                    {
                        this.SetError(error);
                        return;
                    }

                    // Registration worked, so both flags are restored and the commands become
                    // enabled again.
                    ValidConnection = true;
                    CanRefreshDatabasesCatalog = true;
                }

                var databasesCatalogService = Container.Resolve<ITelbebexDatabasesCatalogService>();
                // The catalog service is refreshed, then the cached list is dropped so the next
                // read reloads from it.
                databasesCatalogService.Refresh();

                CleanAvailableDatabases();
            }
            finally
            {
                Container.Resolve<IMainWindowService>().OnMouseBusy(false);
            }
        }

        private void RefreshDatabaseConnection()
        {
            Container.Resolve<IMainWindowService>().OnMouseBusy(true);
            // The scripting service is built from the typed server, user and password, not from
            // the stored configuration.
            var scriptingService = GetCatalogDatabaseScriptingService();
            if (scriptingService.ValidateConnection())
            {
                // When the scripting service reports MustCreateDatabase, a default application
                // database is created with a fixed culture argument.
                if (scriptingService.MustCreateDatabase)
                {
                    var appScriptingService = GetApplicationDatabaseScriptingService();

                    appScriptingService.CreateDefaultDatabase("bg");
                }

                ValidConnection = true;
                CanRefreshDatabasesCatalog = true;

                var databasesService = Container.Resolve<ITelbebexDatabasesCatalogService>();
                // Points the catalog service at the typed connection; CancelChanges and
                // ApplyChanges later reset it to the stored connection string.
                databasesService.ReinitializeContext(scriptingService.GetConnectionString());

                // Dropping both caches makes the list reload from the new server on its next read.
                availableDatabases = null;
                OnPropertyChanged("AvailableDatabases");

                selectedDatabase = null;
                OnPropertyChanged("SelectedDatabase");
            }
            else
            {
                // A failure goes through SetError, which fills in the placeholder entry.
                SetError(scriptingService.ConnectionError);
            }

            Container.Resolve<IMainWindowService>().OnMouseBusy(false);
        }

        public virtual void CreateNewDatabase(ITransferEntitiesService transferService)
        {
            var scriptingService = GetApplicationDatabaseScriptingService();
            // Trimming through the setter also re-raises the property change and refreshes the
            // command states.
            NewCompanyName = NewCompanyName.Trim();

            // The duplicate check compares the trimmed name with existing company names exactly,
            // case included; declining returns before anything starts.
            if (AvailableDatabases.Any(a => a.CompanyName == NewCompanyName))
            {
                var choice = Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                    Translator.GetString("strDatabaseAlreadyExistsWarning"),
                    Translator.GetString("strAttention"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (choice != MessageBoxResult.Yes)
                    return;
            }

            var mainWindowService = Container.Resolve<IMainWindowService>();
            mainWindowService.SetBusyStatus(true, Translator.GetString("strCreatingNewDatabase"), false);

            string culture = String.Empty;
            // The culture of the new database is taken from a temporary basic-settings view model
            // that is disposed right after.
            using (var settingsViewModel = new BasicSettingsViewModelBase(Container))
            {
                culture = settingsViewModel.SelectedCulture.Name;
            }

            var createNewDatabase = new System.Threading.Tasks.Task<bool>(
                () =>
                {
                    // Runs inside the task, so NewCompanyName is read when the task executes.
                    var creationResult = scriptingService.CreateNewDatabase(this.NewCompanyName, culture);
                    if (creationResult == CreateDatabaseResult.Fails)
                    {
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                            Translator.GetString("strCompanyWasntCreated"),
                            Translator.GetString("strAttention"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                        return false;
                    }
                    else
                    {
                        // Reloads the list from inside the task, then selects the new database on
                        // the UI thread by its Name. SingleOrDefault yields null if none matches
                        // and throws if several do.
                        this.RefreshAvailableDatabases(null);

                        this.UiInvoke(
                            new Action(() =>
                            {
                                SelectedDatabase = AvailableDatabases.Where(av => av.Name == scriptingService.DatabaseName).SingleOrDefault();
                            }));

                        // In create-only mode the new settings are applied at once; the result of
                        // ApplyChanges is ignored here.
                        if (CreateNewDatabaseOnly)
                            ApplyChanges();

                        return true;
                    }
                });

            createNewDatabase.Start();
            // The continuation runs on the UI context, whether creation worked, failed or threw.
            // It shows an error when the task threw, transfers entities when creation succeeded
            // and a transfer service was given, clears the busy status and disposes the task.
            createNewDatabase.ContinueWith(
                a =>
                {
                    if (a.Exception != null)
                        Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                            Translator.GetString("strCompanyWasntCreated"),
                            Translator.GetString("strAttention"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                    // Transfer happens only when the task ran to completion with true. A faulted
                    // task fails the status check first, so its Result is never read.
                    if (transferService != null && a.Status == TaskStatus.RanToCompletion && a.Result)
                        transferService.TransferEntities();
                    mainWindowService.SetBusyStatus(false, String.Empty, false);
                    createNewDatabase.Dispose();
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private ICatalogDatabaseScriptingService GetCatalogDatabaseScriptingService()
        {
            // Unity's ParameterOverride passes the current property values to the constructor
            // parameters named server, user and password, so each call gets a service for what the
            // user typed.
            var service = Container.Resolve<ICatalogDatabaseScriptingService>(
                new ParameterOverride("server", ServerName),
                new ParameterOverride("user", UserName),
                new ParameterOverride("password", Password));

            return service;
        }

        protected IApplicationDatabaseScriptingService GetApplicationDatabaseScriptingService()
        {
            var service = Container.Resolve<IApplicationDatabaseScriptingService>(
                new ParameterOverride("server", ServerName),
                new ParameterOverride("user", UserName),
                new ParameterOverride("password", Password));

            return service;
        }

        private void RefreshButtonsState()
        {
            // The two commands' CanExecute predicates read ValidConnection,
            // CanRefreshDatabasesCatalog or NewCompanyName, so a change to any of those calls
            // this.
            RefreshDatabasesCatalogCommand.RaiseCanExecuteChanged();
            CreateNewCompanyCommand.RaiseCanExecuteChanged();
        }

        private ValidationResult ValidateConnection()
        {
            if (!ValidConnection)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strNoValidServerConnection"), null, null);
            }

            return ValidationResult.NoError;
        }

        private ValidationResult ValidateDatabase()
        {
            // The -1 placeholder counts as no database chosen; reading SelectedDatabase may
            // trigger loading the list.
            if (SelectedDatabase == null || SelectedDatabase.ProductId == -1)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strNoDatabaseChosen"), null, null);
            }

            return ValidationResult.NoError;
        }

        public List<ValidationResult> Validate()
        {
            // Only failing results are collected. An empty list means the page is valid, and both
            // checks can fail together, giving two entries.
            var results = new List<ValidationResult>();

            // Validate database connection
            var result = ValidateConnection();
            if (result.ErrorLevel != ErrorLevel.NoError)
                results.Add(result);

            result = ValidateDatabase();
            if (result.ErrorLevel != ErrorLevel.NoError)
                results.Add(result);

            return results;
        }
        #endregion Methods

        public bool IsDatabaseChanged
        {
            get
            {
                // Compares the stored values with the typed ones, with the password compared in
                // its encrypted form as ApplyChanges stores it. ConnectionFailMode forces true
                // even when everything matches.
                return ((String)service.GetLocalConfiguration(ConfigurationKeyBase.Server) != ServerName)
                    || ((String)service.GetLocalConfiguration(ConfigurationKeyBase.UserName) != UserName)
                    || ((String)service.GetLocalConfiguration(ConfigurationKeyBase.Password) != Cryptography.Encrypt(Password))
                    || (String)service.GetLocalConfiguration(ConfigurationKeyBase.Catalog) != SelectedDatabase.Name
                    || ConnectionFailMode;
            }
        }

        public string SelectedCompanyName
        {
            get
            {
                // Returns an empty string rather than null when nothing is selected.
                return SelectedDatabase != null ? SelectedDatabase.CompanyName : String.Empty;
            }
        }
        public int PageOrder
        {
            get { return 2; }
        }

        #region IDatabaseFactory Members

        public void CancelChanges()
        {
            // With nothing edited, the catalog service is left as is.
            if (!IsChanged)
                return;

            var databasesService = Container.Resolve<ITelbebexDatabasesCatalogService>();
            // Undoes the redirect made by RefreshDatabaseConnection by pointing the catalog
            // service back at the stored connection; the typed property values are not reverted.
            databasesService.ReinitializeContext(service.DatabasesCatalogConnectionString);
        }
        #endregion
    }
}

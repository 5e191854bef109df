/*
 * Lets the user back up the current database to a .bak file of their choosing, and restore a
 * database from such a file, through a scripting service. That service is resolved from the
 * container with the locally configured server, user name and decrypted password. Both operations
 * pass through a shared folder under the common application data directory: a backup is written
 * there under the current catalog name and then copied to the chosen path, while a restore first
 * copies the chosen file there under its own file name. BackupFilePath is the state shared by the
 * two file-picker commands and both operations, and the constructor initialises it from page
 * state. After restoring the database in use, the active user is checked against the restored
 * data. Access, missing-directory and other I/O exceptions are shown in message boxes instead of
 * being thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

using Telbebex.Core.Cryptography;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.ViewModels;
using Unity;
using Unity.Resolution;

using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;

namespace Telbebex.Framework.Configuration.ViewModels
{
    /// <summary>
    ///백업 및 복원을 위한 일반 모델
    /// </summary>
    public class BackupDatabaseViewModel : BasePageViewModel
    {
        /// <summary>
        /// 백업되는 파일 경로
        /// </summary>
        private string backupFilePath;

        /// <summary>
        /// 현재 Database이름
        /// </summary>
        private string currentDatabaseName;

        /// <summary>
        /// Telbebex 백업 파일 경로
        /// </summary>
        private string telbebexBackupFilesPath;

        /// <summary>
        /// 데이터베이스 복원과 관련한 서비스
        /// </summary>
        private IApplicationDatabaseScriptingService scriptingService;

        /// <summary>
        /// 파일 선택을 위한 커맨트
        /// </summary>
        private DelegateCommand<object> chooseBackupFilePathCommand;

        /// <summary>
        /// 백업 커맨드
        /// </summary>
        private DelegateCommand<object> backupDatabaseCommand;

        /// <summary>
        /// 데이터베이스 보기(열기)를 위한 커맨드
        /// </summary>
        private DelegateCommand<object> openBackupFilePathCommand;

        /// <summary>
        /// 데이터베이스 다시 쓰기(복원) 커맨드
        /// </summary>
        private DelegateCommand<object> restoreDatabaseBackupCommand;

        /// <summary>
        /// Initializes a new instance of the BackupDatabaseViewModel class.
        /// </summary>
        /// <param name="container">Unity 의 container</param>
        public BackupDatabaseViewModel(Unity.IUnityContainer container)
            : base(container)
        {
            ElementName = "BackupDatabaseViewModel";

            IConfigurationServiceBase configurationService = container.Resolve<IConfigurationServiceBase>();

            // The container's constructor parameters named server, user and password are
            // overridden from local configuration, and the stored password is decrypted first.
            // Each of these settings must be present, because ToString is called on the value
            // directly.
            this.scriptingService = container.Resolve<IApplicationDatabaseScriptingService>(
                                            new ParameterOverride("server", configurationService.GetLocalConfiguration(ConfigurationKeyBase.Server).ToString()),
                                            new ParameterOverride("user", configurationService.GetLocalConfiguration(ConfigurationKeyBase.UserName).ToString()),
                                            new ParameterOverride("password", Cryptography.Decrypt(configurationService.GetLocalConfiguration(ConfigurationKeyBase.Password).ToString())));

            // The catalog name is what BackupDatabase backs up and the base name of every default
            // backup file. It is also what a restored database name is compared with.
            this.currentDatabaseName = configurationService.GetLocalConfiguration(ConfigurationKeyBase.Catalog).ToString();

            // The personal documents folder holds the default backup location, and it is created
            // if missing so the default path points into an existing directory.
            string backupFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Telbebex");
            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }

            // For example, a catalog "Acme" gives "<Documents>\Telbebex\Acme.bak" as the default
            // path shown to the user.
            string backupFileName = Path.Combine(backupFolder, string.Format("{0}.bak", this.currentDatabaseName));

            // GetPropertyStateValue is given the default path as its fallback under the key
            // BackupFilePath, and its result is checked against that default below.
            this.backupFilePath = GetPropertyStateValue("BackupFilePath", backupFileName);

            if (this.backupFilePath != backupFileName)
            {
                // Only the directory of a remembered path is kept, and the file name is reset to
                // the current catalog. For example, a stored "D:\Archive\Old.bak" with catalog
                // "Acme" becomes "D:\Archive\Acme.bak".
                this.backupFilePath = Path.Combine(Path.GetDirectoryName(this.backupFilePath), string.Format("{0}.bak", this.currentDatabaseName));
            }

            // This shared folder is the staging place for both backup and restore.
            // Directory.CreateDirectory creates both the Telbebex and Backup levels if they are
            // missing.
            this.telbebexBackupFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telbebex", "Backup");

            if (!Directory.Exists(this.telbebexBackupFilesPath))
            {
                Directory.CreateDirectory(this.telbebexBackupFilesPath);
            }
        }

        /// <summary>
        /// 백업 파일 경로를 가져오거나 설정합니다.
        /// </summary>
        public string BackupFilePath
        {
            get
            {
                return this.backupFilePath;
            }

            set
            {
                // Change notification is raised only on a real change, so assigning the same path
                // back from a dialog does nothing.
                if (this.backupFilePath != value)
                {
                    this.backupFilePath = value;
                    OnPropertyChanged("BackupFilePath", this.backupFilePath);
                }
            }
        }

        /// <summary>
        /// 파일 경로를 선택하기 위한 커맨드를 가져옵니다.
        /// </summary>
        public DelegateCommand<object> ChooseBackupFilePathCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                if (this.chooseBackupFilePathCommand == null)
                {
                    this.chooseBackupFilePathCommand = new DelegateCommand<object>(param =>
                    {
                        SaveFileDialog fileDialog = new SaveFileDialog();

                        fileDialog.Filter = "Telbebex Backup Database Files (*.BAK)|*.bak";
                        fileDialog.FilterIndex = 0;
                        // The dialog is pre-filled with the current path, so the user starts from
                        // the file that would be written.
                        fileDialog.FileName = this.BackupFilePath;

                        fileDialog.ShowDialog();

                        // The dialog result is not checked; whatever non-empty FileName the dialog
                        // holds when it closes is assigned to BackupFilePath.
                        if (!string.IsNullOrEmpty(fileDialog.FileName))
                        {
                            this.BackupFilePath = fileDialog.FileName;
                        }
                    });
                }

                return this.chooseBackupFilePathCommand;
            }
        }

        /// <summary>
        /// 데이터베이스를 백업하기 위한 커맨트를 가져옵니다.
        /// </summary>
        public DelegateCommand<object> BackupDatabaseCommand
        {
            get
            {
                if (this.backupDatabaseCommand == null)
                {
                    // No CanExecute delegate is passed, so this command is always enabled.
                    this.backupDatabaseCommand = new DelegateCommand<object>(this.BackupDatabase);
                }

                return this.backupDatabaseCommand;
            }
        }

        /// <summary>
        /// 백업 파일 경로를 여는 커맨드을 가져옵니다.
        /// </summary>
        public DelegateCommand<object> OpenBackupFilePathCommand
        {
            get
            {
                if (this.openBackupFilePathCommand == null)
                {
                    this.openBackupFilePathCommand = new DelegateCommand<object>(param =>
                    {
                        // An open dialog is used here because the chosen file is meant to be an
                        // existing backup to restore. It writes into the same BackupFilePath that
                        // the save dialog uses.
                        OpenFileDialog fileDialog = new OpenFileDialog();

                        fileDialog.Filter = "Telbebex Backup Database Files (*.BAK)|*.bak";
                        fileDialog.FilterIndex = 0;
                        fileDialog.FileName = this.BackupFilePath;

                        fileDialog.ShowDialog();

                        if (!string.IsNullOrEmpty(fileDialog.FileName))
                        {
                            this.BackupFilePath = fileDialog.FileName;
                        }
                    });
                }

                return this.openBackupFilePathCommand;
            }
        }

        /// <summary>
        /// 데이터베이스를 다시 쓰기(복구) 하기 위한 커맨드을 가져옵니다.
        /// </summary>
        public DelegateCommand<object> RestoreDatabaseBackupCommand
        {
            get
            {
                if (this.restoreDatabaseBackupCommand == null)
                {
                    // No CanExecute delegate is passed, so this command is always enabled and the
                    // confirmation prompt is the only gate.
                    this.restoreDatabaseBackupCommand = new DelegateCommand<object>(this.RestoreDatabaseBackup);
                }

                return this.restoreDatabaseBackupCommand;
            }
        }

        /// <summary>
        /// 데이터베이스 백업 함수입니다.
        /// </summary>
        /// <param name="arg">커맨드 실행에 필요한 매개변수 입니다.</param>
        private void BackupDatabase(object arg)
        {
            try
            {
                // The backup always goes first to the shared folder under the catalog name, for
                // example "<CommonAppData>\Telbebex\Backup\Acme.bak", whatever path the user
                // chose.
                string backupFileName = Path.Combine(this.telbebexBackupFilesPath, string.Format("{0}.bak", this.currentDatabaseName));

                // A false result ends the command without a message or a copy, and the view stays
                // open.
                if (!scriptingService.BackupDatabase(this.currentDatabaseName, backupFileName))
                {
                    return;
                }

                // The copy overwrites an existing file at the chosen path without asking; the
                // shared backup itself is not copied onto itself.
                if (string.Compare(Path.GetFullPath(backupFileName), Path.GetFullPath(this.BackupFilePath), true) != 0)
                {
                    File.Copy(backupFileName, this.BackupFilePath, true);
                }

                // This success message is reached only after the copy has finished, because an
                // exception from File.Copy jumps straight to the handlers below. The view then
                // closes.
                Container
                    .Resolve<IDialogWindowManagerService>()
                    .ShowMessageBox(
                        string.Format(Translator.GetString("strBackupDatabaseSecceded"), this.BackupFilePath),
                        Translator.GetString("strInfo"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);

                this.CloseCommand.Execute(null);
            }
            catch (UnauthorizedAccessException)
            {
                // The message names the user's path, although the access failure may come from
                // either the shared folder or the chosen location.
                Container
                    .Resolve<IDialogWindowManagerService>()
                    .ShowMessageBox(
                        string.Format(Translator.GetString("strUnauthorizedAccessException"), this.BackupFilePath),
                        Translator.GetString("strError"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
            }
            catch (DirectoryNotFoundException)
            {
                Container
                    .Resolve<IDialogWindowManagerService>()
                    .ShowMessageBox(
                        Translator.GetString("strDirectoryNotFoundException"),
                        Translator.GetString("strError"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
            }
            catch (IOException)
            {
                // DirectoryNotFoundException derives from IOException, so this catch must stay
                // after it. Any other I/O failure, such as a locked target file, shows the generic
                // file error.
                Container
                    .Resolve<IDialogWindowManagerService>()
                    .ShowMessageBox(
                        Translator.GetString("strChooseFileError"),
                        Translator.GetString("strError"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 백업 데이터베이스를 복원하기 위한 함수입니다.
        /// </summary>
        /// <param name="arg">커맨드 실행에 필요한 매개변수입니다.</param>
        private void RestoreDatabaseBackup(object arg)
        {
            // Nothing is done unless the user answers Yes to the warning that names the chosen
            // file.
            if (Container
                .Resolve<IDialogWindowManagerService>()
                .ShowMessageBox(
                    string.Format(Translator.GetString("strRestoreDatabaseBackupWarning"), this.BackupFilePath),
                    Translator.GetString("strInfo"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // All open pages are removed before any file or database work starts, so this also
                // happens when the staging copy or the restore fails.
                Container.Resolve<IPageManagerService>().ForceRemoveAll();

                try
                {
                    // The chosen file's base name, not the current catalog, names the staged copy
                    // and is later compared with the restored database name. For example,
                    // "D:\x\Acme.bak" is staged as "<CommonAppData>\Telbebex\Backup\Acme.bak".
                    string backupDatabaseName = Path.GetFileNameWithoutExtension(this.BackupFilePath);
                    string targetBackupFilePath = Path.Combine(this.telbebexBackupFilesPath, string.Format("{0}.bak", backupDatabaseName));
                    // Full paths are compared ignoring case. staged is false when the chosen file
                    // already is the staged path; then no copy is made, and the file is exempt
                    // from the deletion below.
                    bool staged = string.Compare(Path.GetFullPath(this.BackupFilePath), Path.GetFullPath(targetBackupFilePath), true) != 0;
                    if (staged)
                    {
                        // This copy overwrites any file of the same name in the shared folder,
                        // including one that BackupDatabase wrote for the same catalog.
                        File.Copy(this.BackupFilePath, targetBackupFilePath, true);
                    }

                    // The active user's id is read before the restore because the user data may be
                    // replaced by it, and the id is looked up again afterwards.
                    int userId = Container.Resolve<IUsersService>().ActiveUser.UserId;

                    string restoredDatabaseName = null;
                    // The service returns the restored database's name through the ref argument.
                    // On false nothing more happens: there is no message, the staged copy remains,
                    // and the view stays open.
                    if (scriptingService.RestoreDatabaseBackup(targetBackupFilePath, ref restoredDatabaseName))
                    {
                        Container
                            .Resolve<IDialogWindowManagerService>()
                            .ShowMessageBox(
                                Translator.GetString("strRestoreDatabaseBackupSecceded"),
                                Translator.GetString("strInfo"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Information);

                        // The user checks apply only when the restored database is the one
                        // currently configured, with both names compared trimmed and ignoring
                        // case.
                        if (string.Compare(restoredDatabaseName.Trim(), this.currentDatabaseName.Trim(), true) == 0)
                        {
                            // A null user means the previous active user's id does not exist in
                            // the restored data.
                            var user = Container.Resolve<IUsersDatabaseServiceBase>().GetUser(userId);

                            if (user == null)
                            {
                                // то этот пользователь не из этой БД
                                if (Container.Resolve<IUsersDatabaseServiceBase>().GetUsers().Count() > 1)
                                {
                                    // With more than one user in the restored database, the login
                                    // window is opened instead of choosing a user automatically.
                                    Container.Resolve<IUsersService>().OpenLoginWindow(true);
                                }
                                else
                                {
                                    // когда пользователь только один
                                    Container.Resolve<IUsersService>().ActiveUser = Container.Resolve<IUsersDatabaseServiceBase>().GetUsers().First<IUser>();
                                }
                            }
                        }

                        // When the file name and the restored name differ, the staged copy is not
                        // the regular backup for that database, so it is deleted. A matching copy
                        // is kept as that database's backup, and a file chosen in the shared folder
                        // itself is never deleted.
                        if (staged && string.Compare(backupDatabaseName.Trim(), restoredDatabaseName.Trim(), true) != 0)
                        {
                            if (File.Exists(targetBackupFilePath))
                            {
                                File.Delete(targetBackupFilePath);
                            }
                        }

                        // The view closes only after a successful restore, once the staged copy
                        // has been cleaned up.
                        this.CloseCommand.Execute(null);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // Access errors from the staging copy, the database lookups or the deletion
                    // all land here and are reported with the chosen file's path.
                    Container
                        .Resolve<IDialogWindowManagerService>()
                        .ShowMessageBox(
                            string.Format(Translator.GetString("strUnauthorizedAccessException"), this.BackupFilePath),
                            Translator.GetString("strError"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                }
                catch (DirectoryNotFoundException)
                {
                    Container
                        .Resolve<IDialogWindowManagerService>()
                        .ShowMessageBox(
                            Translator.GetString("strDirectoryNotFoundException"),
                            Translator.GetString("strError"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                }
                catch (FileNotFoundException)
                {
                    // This catch is reached, for example, when the chosen file no longer exists
                    // when it is copied. FileNotFoundException and DirectoryNotFoundException both
                    // derive from IOException, so both of their catches must stay before the
                    // IOException one.
                    Container
                        .Resolve<IDialogWindowManagerService>()
                        .ShowMessageBox(
                            Translator.GetString("strFileNotFoundException"),
                            Translator.GetString("strError"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                }
                catch (IOException)
                {
                    Container
                        .Resolve<IDialogWindowManagerService>()
                        .ShowMessageBox(
                            Translator.GetString("strChooseFileError"),
                            Translator.GetString("strError"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                }
            }
        }
    }
}

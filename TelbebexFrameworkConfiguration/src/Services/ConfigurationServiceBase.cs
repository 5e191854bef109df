using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;

using Telbebex.Core.Cryptography;
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Configuration.Common;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Configuration.Views;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;
using Unity.Injection;
using Unity.Resolution;

namespace Telbebex.Framework.Configuration.Services
{
	/// <summary>
	/// Provides functionality for managing application configuration data.
	/// </summary>
	public class ConfigurationServiceBase : IConfigurationServiceBase, IObfuscatable
	{
		/// <summary>
		/// Dependancy Injection container, used in all cases where an Unity dependable instance is needed.
		/// </summary>
		private IUnityContainer container;

		/// <summary>
		/// Service responsible for user related operations.
		/// </summary>
		private IUsersService usersService;

		/// <summary>
		/// The local configurations, first read from XML configuration file and then initialized from the file.
		/// </summary>
		private List<LocalConfiguration> localConfigurations;

		/// <summary>
		/// The skins that are available in the application.
		/// </summary>
		private IEnumerable<SkinDefinition> availableSkins;
		
		/// <summary>
		/// The product identifiers for desktop applications.
		/// </summary>
		private IDesktopProductIdentifiers productIdentifiers;

		/// <summary>
		/// Initializes a new instance of the ConfigurationServiceBase class
		/// </summary>
		/// <param name="container">Dependancy Injection container, used in all cases where an Unity dependable instance is needed.</param>
		/// <param name="productIdentifiers">The product identifiers for desktop applications.</param>
		public ConfigurationServiceBase(IUnityContainer container, IDesktopProductIdentifiers productIdentifiers)
		{
			this.container = container;
			this.productIdentifiers = productIdentifiers;

			// The subscription is made in the constructor, so the permissions are refreshed on
			// every active company change for as long as the event aggregator keeps this handler.
			container.Resolve<Telbebex.Prism.Events.IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Subscribe(this.OnActiveCompanyChanged);
		}

		/// <summary>
		/// Gets the service responsible for user related operations.
		/// </summary>
		private IUsersService UsersService
		{
			get
			{
				if (this.usersService == null)
				{
					// The users service is resolved lazily, on first use, rather than in the
					// constructor.
					this.usersService = this.container.Resolve<IUsersService>();
				}

				return this.usersService;
			}
		}

		/// <summary>
		/// Gets the path to the local configuration file.
		/// </summary>
		private string ConfigFilePath
		{
			get
			{
				// The product's ConfigFilePath and ConfigFileName are joined by plain string
				// concatenation, so ConfigFilePath has to end with a directory separator.
				string configurationFileName = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					this.productIdentifiers.ConfigFilePath + this.productIdentifiers.ConfigFileName);
				return configurationFileName;
			}
		}

		/// <summary>
		/// Gets a list of the local configurations. If no configurations were previously read, reads them from XML file.
		/// </summary>
		private List<LocalConfiguration> LocalConfigurations
		{
			get
			{
				if (this.localConfigurations == null)
				{
					this.LoadLocalConfigurations();
				}

				return this.localConfigurations;
			}
		}

		/// <summary>
		/// Loads the local configurations from the XML file. If the file is missing, creates a new one with the default configurations.
		/// </summary>
		private void LoadLocalConfigurations()
		{
			StreamReader configurationFile = null;
			XmlSerializer xs = new XmlSerializer(typeof(List<LocalConfiguration>));
			try
			{
				// On the first run the file is created with defaults and then read back, so the
				// cached list always comes from the deserialized file.
				if (!File.Exists(this.ConfigFilePath))
				{
					this.CreateConfigurationFile();
				}

				configurationFile = new StreamReader(this.ConfigFilePath);
				this.localConfigurations = (List<LocalConfiguration>)xs.Deserialize(configurationFile);
			}
			finally
			{
				if (configurationFile != null)
				{
					configurationFile.Close();
				}
			}
		}

		/// <summary>
		/// Creates a list of the local configurations, initialized with the default values (or empty, if no default value is specified).
		/// </summary>
		private void CreateConfigurationFile()
		{
			// The field is set before saving because SaveLocalConfigurations reads
			// LocalConfigurations; if the field were still null, the getter would call
			// LoadLocalConfigurations again and recurse.
			this.localConfigurations = this.CreateDefaultConfiguration().ToList();

			this.SaveLocalConfigurations();
		}

		/// <summary>
		/// Saves the local configurations to the XML file.
		/// </summary>
		private void SaveLocalConfigurations()
		{
			StreamWriter configurationFile = null;
			XmlSerializer xs = new XmlSerializer(typeof(List<LocalConfiguration>));
			try
			{
				// The folder under CommonApplicationData may not exist on the first run, and
				// StreamWriter does not create directories.
				if (!Directory.Exists(Path.GetDirectoryName(this.ConfigFilePath)))
					Directory.CreateDirectory(Path.GetDirectoryName(this.ConfigFilePath));

				// StreamWriter overwrites the whole file, so each save rewrites every setting, not
				// just the one that changed.
				configurationFile = new StreamWriter(this.ConfigFilePath);
				xs.Serialize(configurationFile, this.LocalConfigurations);
			}
			catch (Exception ex)
			{
				// Any failure, including a missing folder permission, is reported with this
				// wrapper; the original exception is kept as the inner exception.
				throw new InvalidOperationException("Error saving local configuration! Configuration file might be in use by another process!", ex);
			}
			finally
			{
				if (configurationFile != null)
				{
					configurationFile.Close();
				}
			}
		}

		/// <summary>
		/// Gets an IEnumerable of the default local configurations.
		/// </summary>
		/// <returns>An IEnumerable of the default local configurations.</returns>
		private IEnumerable<LocalConfiguration> CreateDefaultConfiguration()
		{
			yield return new LocalConfiguration(ConfigurationKeyBase.Server, this.productIdentifiers.DefaultServer);
			yield return new LocalConfiguration(ConfigurationKeyBase.UserName, this.productIdentifiers.DefaultUser);
			// The password is stored encrypted, and every connection string decrypts it when it is
			// read.
			yield return new LocalConfiguration(ConfigurationKeyBase.Password, Cryptography.Encrypt(this.productIdentifiers.DefaultPassword));
			yield return new LocalConfiguration(ConfigurationKeyBase.Catalog, this.productIdentifiers.DefaultDatabase);

			yield return new LocalConfiguration(ConfigurationKeyBase.IsCheckForUpdate, true);
			yield return new LocalConfiguration(ConfigurationKeyBase.CloseOnUpdate, true);

			yield return new LocalConfiguration(ConfigurationKeyBase.WarehouseIsActive, false);
		}

		/// <summary>
		/// Gets a skin definition of the internal skin(s).
		/// </summary>
		/// <returns>A skin definition for the internal skin(s).</returns>
		protected virtual SkinDefinition GetDefaultSkin()
		{
			return new SkinDefinition
			{
				Name = Translator.GetString("strSkinDefaultName"),
				Uri = this.productIdentifiers.DefaultSkinUri
			};
		}

		/// <summary>
		/// Gets a collection of skin definitions for the external skin(s).
		/// </summary>
		/// <returns>A skin definitions for the external skin(s).</returns>
		private IEnumerable<SkinDefinition> GetExternalSkins()
		{
			List<SkinDefinition> availableSkinsList = new List<SkinDefinition>();

			string externalSkinsDirectory = this.GetExternalSkinsDirectory();

			if (Directory.Exists(externalSkinsDirectory))
			{
				// Only files with the .def extension directly inside the Skins folder are
				// considered; subfolders are not searched.
				string[] skinDefinitionFiles = Directory.GetFiles(externalSkinsDirectory, "*.def");

				foreach (string skinDefinitionFile in skinDefinitionFiles)
				{
					SkinDefinition skinDefinition;
					if (this.GetSkinDefinitionFromFile(skinDefinitionFile, out skinDefinition))
					{
						availableSkinsList.Add(skinDefinition);
					}
				}
			}

			return availableSkinsList;
		}

		/// <summary>
		/// Gets the directory in which the external skin assemblies and configuration files are expected to be placed.
		/// </summary>
		/// <returns>Returns the directory in which the external skin assemblies and configuration files are expected to be placed.</returns>
		private string GetExternalSkinsDirectory()
		{
			// CodeBase is a file URI, so its path is unescaped to turn, for example, "%20" back
			// into a space before taking the directory.
			UriBuilder uri = new UriBuilder(Application.Current.GetType().Assembly.CodeBase);
			string executionDirectory = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
			return Path.Combine(executionDirectory, "Skins");
		}

		/// <summary>
		/// Reads the skin data from an XML document in the given indicated by the file given.
		/// </summary>
		/// <param name="skinDefinitionFile">The path to the XML file containing a definition.</param>
		/// <param name="skinDefinition">The skin definitiona otained from the given file.</param>
		/// <returns>True, if the XML document was read successfully and a skin definition was obtaned.</returns>
		private bool GetSkinDefinitionFromFile(string skinDefinitionFile, out SkinDefinition skinDefinition)
		{
			XDocument document = XDocument.Load(skinDefinitionFile);

			// Only a root element named SkinDefinition is accepted; a missing Name, Assembly or
			// ResourceDictionaryUri child makes Element return null and throws
			// NullReferenceException, and malformed XML throws from Load, so one bad .def file
			// stops the whole skin enumeration.
			skinDefinition = document.Elements("SkinDefinition")
				                            .Select(s => new SkinDefinition
				                                             {
					                                             Name = s.Element("Name").Value,
					                                             ExternalSkinDefinition = Path.GetFileName(skinDefinitionFile),
					                                             ExternalSkinAssembly = s.Element("Assembly").Value,
					                                             ExternalSkinUri = s.Element("ResourceDictionaryUri").Value
				                                             })
			                                   .FirstOrDefault();

			return skinDefinition != null;
		}

		#region IConfigurationService Members

		/// <summary>
		/// Gets the setting value for the given key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The string value associated to the key.</returns>
		public object GetLocalConfiguration(string key)
		{
			// Find the configurations with the given key.
			LocalConfiguration configuration = (from lc in this.LocalConfigurations where lc.Key == key select lc).SingleOrDefault();
			// SingleOrDefault throws if the file contains two entries with the same key, which is
			// possible if the file is edited by hand.
			if (configuration == null)
				return null;

			// Return the value.
			return configuration.Value;
		}

		/// <summary>
		/// Sets the setting value for the given key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void SetLocalConfiguration(string key, object value)
		{
			// Find the configuration with the given key.
			LocalConfiguration configuration = (from lc in this.LocalConfigurations where lc.Key == key select lc).SingleOrDefault();
			// Unknown keys are added rather than rejected, so a misspelled key creates a new entry
			// in the file.
			if (configuration == null)
			{
				// Create the configuration if no configuration was found.
				configuration = new LocalConfiguration(key);
				this.LocalConfigurations.Add(configuration);
			}

			configuration.Value = value;
			// Every set writes the file at once, so changing several settings causes one file
			// write per call.
			SaveLocalConfigurations();
		}

		/// <summary>
		/// Gets the setting value for the given key from the database.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The string value associated to the key.</returns>
		public string GetDatabaseConfiguration(string key)
		{
			IConfigurationDatabaseServiceBase configurationDatabaseService = this.container.Resolve<IConfigurationDatabaseServiceBase>();
			return configurationDatabaseService.GetSetting(key, this.UsersService.ActiveUser);
		}

		public string GetDatabaseConfigurationWithoutUser(string key)
		{
			IConfigurationDatabaseServiceBase configurationDatabaseService = this.container.Resolve<IConfigurationDatabaseServiceBase>();
			return configurationDatabaseService.GetSetting(key);
		}

		/// <summary>
		/// Sets the setting value for the given key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void SetDatabaseConfiguration(string key, string value)
		{
			this.SetDatabaseConfigurationToUser(key, value, this.UsersService.ActiveUser);
		}

		/// <summary>
		/// Sets the setting value for the given key and user.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="user">The user.</param>
		public void SetDatabaseConfigurationToUser(string key, string value, IUser user)
		{
			IConfigurationDatabaseServiceBase configurationDatabaseService = this.container.Resolve<IConfigurationDatabaseServiceBase>();
			configurationDatabaseService.SetSetting(key, value, user);
		}

		public void SetDatabaseConfigurationWithoutUser(string key, string value)
		{
			IConfigurationDatabaseServiceBase configurationDatabaseService = this.container.Resolve<IConfigurationDatabaseServiceBase>();
			configurationDatabaseService.SetSetting(key, value);
		}

		/// <summary>
		/// Deletes the setting value for the given key and the current user.
		/// </summary>
		/// <param name="key">The key.</param>
		public void DeleteDatabaseConfiguration(string key)
		{
			this.DeleteDatabaseConfiguration(key, this.UsersService.ActiveUser);
		}

		/// <summary>
		/// Deletes the setting value for the given key and user.
		/// </summary>
		/// <param name="key">The setting key.</param>
		/// <param name="user">The user.</param>
		public void DeleteDatabaseConfiguration(string key, IUser user)
		{
			IConfigurationDatabaseServiceBase configurationDatabaseService = this.container.Resolve<IConfigurationDatabaseServiceBase>();
			configurationDatabaseService.DeleteSetting(key, user);
		}

		/// <summary>
		/// Gets the connection string to the application database.
		/// </summary>
		public string ApplicationConnectionString
		{
			get 
			{
				// The values are concatenated without escaping, so a value containing ';' would
				// break the connection string. ToString on Server throws if that key is missing
				// from the file.
				return "Data Source=" + this.GetLocalConfiguration(ConfigurationKeyBase.Server).ToString() +
					";Initial Catalog=" + this.GetLocalConfiguration(ConfigurationKeyBase.Catalog) +
					";Persist Security Info=True;User ID=" + this.GetLocalConfiguration(ConfigurationKeyBase.UserName) +
					";Password=" + Cryptography.Decrypt((string)this.GetLocalConfiguration(ConfigurationKeyBase.Password)) +
					";MultipleActiveResultSets=true;";
			}
		}

		/// <summary>
		/// Gets the asynchronous connection string to the application database.
		/// </summary>
		public string ApplicationAsyncConnectionString
		{
			get
			{
				// This string is the same as ApplicationConnectionString plus Asynchronous
				// Processing=True.
				return "Data Source=" + this.GetLocalConfiguration(ConfigurationKeyBase.Server).ToString() +
					   ";Initial Catalog=" + this.GetLocalConfiguration(ConfigurationKeyBase.Catalog) +
					   ";Persist Security Info=True;User ID=" + this.GetLocalConfiguration(ConfigurationKeyBase.UserName) +
					   ";Password=" + Cryptography.Decrypt((string)this.GetLocalConfiguration(ConfigurationKeyBase.Password)) +
					   ";MultipleActiveResultSets=true;Asynchronous Processing=True";
			}
		}

		/// <summary>
		/// Gets the database connection string to the catalog database.
		/// </summary>
		public string DatabasesCatalogConnectionString
		{
			get
			{
				return "Data Source=" + this.GetLocalConfiguration(ConfigurationKeyBase.Server).ToString() +
					";Initial Catalog=" + CatalogDatabase.Name +
					";Persist Security Info=True;User ID=" + this.GetLocalConfiguration(ConfigurationKeyBase.UserName) +
					";Password=" + Cryptography.Decrypt((string)this.GetLocalConfiguration(ConfigurationKeyBase.Password)) +
					";MultipleActiveResultSets=true;";
			}
		}

		/// <summary>
		/// Gets or sets the database connection state.
		/// </summary>
		public SqlConnectionErrorType DatabaseConnectionState { get; set; }

		/// <summary>
		/// Shows the database setup dialog.
		/// </summary>
		public void ShowDatabaseSetup(SqlConnectionErrorType connectionError)
		{
			SettingsView settingsView = new SettingsView();
			// The true argument and ConnectionFailMode open the settings view in
			// connection-failure mode, and the error is passed in so the view can show it.
			SettingsViewModel settingsViewModel = new SettingsViewModel(true, this.container);
			settingsView.DataContext = settingsViewModel;
			settingsViewModel.View = settingsView;

			settingsViewModel.ConnectionFailMode = true;

			settingsViewModel.DatabaseSettings.SetError(connectionError);

			this.container.Resolve<IPageManagerService>().Add(settingsViewModel);
		}

		/// <summary>
		/// Shows the choose database dialog.
		/// </summary>
		public void ShowChooseDatabaseDialog()
		{
			DatabaseSelectionView databaseSetupView = this.container.Resolve<DatabaseSelectionView>();
			DatabaseSelectionViewModel databaseSetupViewModel =
				this.container.Resolve<DatabaseSelectionViewModel>(new ParameterOverride("usedForNewDatabase", new InjectionParameter<bool>(false)));
			databaseSetupView.DataContext = databaseSetupViewModel;
			databaseSetupViewModel.View = databaseSetupView;

			this.container.Resolve<IDialogWindowManagerService>().ShowDialog(databaseSetupViewModel);
		}

		/// <summary>
		/// Gets the skins that are available in the application.
		/// </summary>
		/// <returns>A list of the skins that are available in the application.</returns>
		public IEnumerable<SkinDefinition> GetAvailableSkins()
		{
			// The list is built once and cached; skin files added to the folder afterwards are not
			// seen until a new instance is created.
			if (this.availableSkins == null)
			{
				List<SkinDefinition> availableSkinsList = new List<SkinDefinition>();

				// Add the internal skins.
				availableSkinsList.Add(this.GetDefaultSkin());

				// Enumerate the external skins.
				availableSkinsList.AddRange(this.GetExternalSkins());

				this.availableSkins = availableSkinsList;
			}
			return this.availableSkins;
		}

		/// <summary>
		/// Gets the currently used skin for the application.
		/// </summary>
		/// <returns>The skin definition from the available skins that corresponds to the currently used skin.</returns>
		public SkinDefinition GetApplicationSkin()
		{
			SkinDefinition currentSkinDefinition = null;

			IEnumerable<SkinDefinition> availableSkinsList = this.GetAvailableSkins();

			object selectedSkin = this.GetLocalConfiguration(ConfigurationKeyBase.ApplicationSkin);

			if (selectedSkin != null)
			{
				string selectedSkinUri = selectedSkin.ToString();

				// Extract the Uri from the skin from the available skins.
				if (selectedSkinUri.StartsWith("file://"))
				{
					// This is an external skin, get its entry from the available skins.
					string skinDefinitionEntry = selectedSkinUri.Substring("file://".Length);
					currentSkinDefinition = availableSkinsList.Where(s => s.ExternalSkinDefinition == skinDefinitionEntry).FirstOrDefault();
				}
				else
				{
					// This is an internal skin, get its entry from the available skins.
					currentSkinDefinition = availableSkinsList.Where(s => s.Uri == selectedSkinUri).FirstOrDefault();
				}
			}

			// If no skin was cuccesffuly selected, use the first one from the available list.
			if (currentSkinDefinition == null)
			{
				// First() never fails here because GetAvailableSkins always puts the default skin
				// at the head of the list.
				currentSkinDefinition = availableSkinsList.First();
			}

			return currentSkinDefinition;
		}

		/// <summary>
		/// Changes the skin of the currently running application.
		/// </summary>
		/// <param name="newSkin">The new skin.</param>
		/// <param name="defaultSkin">The defalt skin.</param>
		public void SetApplicationSkin(SkinDefinition newSkin, SkinDefinition defaultSkin)
		{
			// An internal skin carries Uri, an external one carries ExternalSkinUri; if both are
			// null, the Uri constructor throws.
			string selectedSkinUri = newSkin.Uri != null ? newSkin.Uri : newSkin.ExternalSkinUri;

			Uri skinIdentifier = new Uri(selectedSkinUri, UriKind.RelativeOrAbsolute);

			// Only the first merged dictionary is treated as the skin slot; if the application's
			// resources have no merged dictionaries, this index throws.
			ResourceDictionary skinResourceDictionary = Application.Current.Resources.MergedDictionaries[0];

			// Only the path parts are compared, unescaped and culture-invariant, so re-selecting
			// the skin that is already loaded does nothing at all, not even a reload of the
			// defaults.
			if (0 != Uri.Compare(skinIdentifier, skinResourceDictionary.Source, UriComponents.Path, UriFormat.Unescaped, StringComparison.InvariantCulture))
			{
				if (newSkin.IsExternal)
				{
					// Load the skin assembly.
					Assembly.LoadFrom(Path.Combine(this.GetExternalSkinsDirectory(), newSkin.ExternalSkinAssembly));
				}

				// Set the skin from the defaults.
				if (defaultSkin != null)
				{
					// The default skin is applied first and the new skin right after it; the
					// dictionary then ends up holding the new skin, while the default one has been
					// loaded once on the way.
					string defaultSkinUri = defaultSkin.Uri != null ? defaultSkin.Uri : defaultSkin.ExternalSkinUri;

					Uri defaultSkinIdentifier = new Uri(defaultSkinUri, UriKind.RelativeOrAbsolute);
					skinResourceDictionary.Source = defaultSkinIdentifier;
				}

				// Setting Source last makes the new skin the one that stays in place.
				skinResourceDictionary.Source = skinIdentifier;
			}
		}

		/// <summary>
		/// Loads the application skin from the settings and applies it to the application.
		/// </summary>
		public void LoadApplicationSkinFromSettings()
		{
			this.SetApplicationSkin(this.GetApplicationSkin(), null);
		}

		/// <summary>
		/// Gets the currently active database.
		/// </summary>
		public ITelbebexDatabase GetActiveCompany()
		{
			ITelbebexDatabasesCatalogService catalogService = this.container.Resolve<ITelbebexDatabasesCatalogService>();
			// The catalog list is filtered by product id; the result is null when the configured
			// catalog is not in the list.
			IEnumerable<ITelbebexDatabase> databases = catalogService.GetAll(this.productIdentifiers.ProductId).ToList();

			string catalog = (string)this.GetLocalConfiguration(ConfigurationKeyBase.Catalog);
			return databases.Where(c => c.Name == catalog).FirstOrDefault();
		}

		/// <summary>
		/// Gets the version of the currently selected database.
		/// </summary>
		/// <returns>The version of the currently selected database.</returns>
		public string GetActiveDatabaseVersion()
		{
			ITelbebexDatabasesCatalogService catalogService = this.container.Resolve<ITelbebexDatabasesCatalogService>();
			IEnumerable<ITelbebexDatabase> databases = catalogService.GetAll(this.productIdentifiers.ProductId).ToList();

			string catalog = (string)this.GetLocalConfiguration(ConfigurationKeyBase.Catalog);
			// Null is returned when the configured catalog is not found.
			ITelbebexDatabase database = databases.Where(c => c.Name == catalog).FirstOrDefault();
			return database != null ? database.Version : null;
		}

		/// <summary>
		/// Gets the default printer.
		/// </summary>
		/// <returns>The name of the default printer.</returns>
		public string GetDefaultPrinter()
		{
			System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
			// IsDefaultPrinter is checked by assigning each installed printer name in turn; if
			// none is the default, an empty string is returned.
			foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
			{
				printerSettings.PrinterName = printerName;
				if (printerSettings.IsDefaultPrinter)
					return printerName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets a value indicating whether check for available server updates at startup is enabled.
		/// </summary>
		/// <returns>True, if the check for available server updates at startup is enabled; otherwise, false.</returns>
		public bool GetIsCheckForUpdate()
		{
			object isCheckForUpdateSetting = this.GetLocalConfiguration(ConfigurationKeyBase.IsCheckForUpdate);
			// A missing key is written back with the default true, so this getter may write the
			// file; a value that is not a bool makes the cast throw.
			if (isCheckForUpdateSetting == null)
			{
				// Save the default value to settings.
				this.SetLocalConfiguration(ConfigurationKeyBase.IsCheckForUpdate, true);
				return true;
			}
			else
			{
				return (bool)isCheckForUpdateSetting;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the applications should close when update is needed.
		/// </summary>
		/// <returns>True, if the applications should close when update is needed.</returns>
		public bool GetCloseOnUpdate()
		{
			object closeOnAppsUpdateSettings = this.GetLocalConfiguration(ConfigurationKeyBase.CloseOnUpdate);
			// This works the same way as GetIsCheckForUpdate: a missing key is saved as true
			// before it is returned.
			if (closeOnAppsUpdateSettings == null)
			{
				// Save the default value to settings.
				this.SetLocalConfiguration(ConfigurationKeyBase.CloseOnUpdate, true);
				return true;
			}
			else
			{
				return (bool)closeOnAppsUpdateSettings;
			}
		}

		/// <summary>
		/// Deletes the configuration file.
		/// </summary>
		public void DeleteConfigFile()
		{
			if (File.Exists(this.ConfigFilePath))
			{
				// Only the file is deleted; the cached list stays in memory, and the next save
				// writes it back.
				File.Delete(this.ConfigFilePath);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Handles the ActiveCompanyChangedEvent by refreshing the permissions.
		/// </summary>
		/// <param name="sender">The event payload.</param>
		private void OnActiveCompanyChanged(object sender)
		{
			var permissionsService = container.Resolve<IPermissionsService>();
			permissionsService.GetPermissionsManager().Refresh();
		}

		#endregion
	}
}

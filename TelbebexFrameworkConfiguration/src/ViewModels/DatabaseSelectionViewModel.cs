using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.ViewModels;
using Unity;

using Microsoft.Practices.Composite.Presentation.Commands;

namespace Telbebex.Framework.Configuration.ViewModels
{
    public class DatabaseSelectionViewModel : BasePageViewModel, INotObfuscatable
    {
        /// <summary>
        /// Флаг использования страницы для выбора существующей или новой базы данных
        /// </summary>
        private bool usedForNewDatabase;

        /// <summary>
        /// Наименование компании для новой базы данных
        /// </summary>
        private string newCompanyName;

        /// <summary>
        /// Транспортный сервис обменом данными
        /// </summary>
        private ITransferEntitiesService transferService;

        /// <summary>
        /// Доступные базы данных
        /// </summary>
        private List<ITelbebexDatabase> availableDatabases;

        /// <summary>
        /// Выбранная база данных
        /// </summary>
        private ITelbebexDatabase selectedDatabase;

        /// <summary>
        /// Команда для подтверждения выбора существующей базы данных
        /// </summary>
        private DelegateCommand<object> saveCommand;

        /// <summary>
        /// Команда для выбора новой базы данных
        /// </summary>
        private DelegateCommand<object> selectNewDatabaseCommand;

        /// <summary>
        /// Инициализирует новый экземпляр класса DatabaseSelectionViewModel
        /// </summary>
        /// <param name="container">Контейнер</param>
        public DatabaseSelectionViewModel(IUnityContainer container)
            : this(container, false)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса DatabaseSelectionViewModel
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="usedForNewDatabase">Флаг выбора новой базы данных</param>
        public DatabaseSelectionViewModel(IUnityContainer container, bool usedForNewDatabase)
        {
            // This constructor does not call a base constructor with the container, so Container
            // is set here by hand before any lazy property uses it.
            Container = container;
            this.usedForNewDatabase = usedForNewDatabase;

            // если используется для выбора новой БД
            if (usedForNewDatabase)
            {
                DisplayName = Translator.GetString("strNewDatabase");
            }
            else
            {
                DisplayName = Translator.GetString("strChooseCompany");
            }
        }

        /// <summary>
        /// Выбранная база данных
        /// </summary>
        public ITelbebexDatabase SelectedDatabase
        {
            get
            {
                if (this.selectedDatabase == null)
                {
                    // AvailableDatabases is null if loading failed with a SqlException, and then
                    // SelectedDatabase stays null.
                    if (AvailableDatabases != null && AvailableDatabases.Count > 0)
                    {
                        var catalog = (string)Container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKeyBase.Catalog);
                        // The database named in the configured catalog is preferred; otherwise the
                        // first entry in company-name order is used.
                        this.selectedDatabase = this.AvailableDatabases
                            .Where(d => d.Name == catalog)
                            .FirstOrDefault();

                        if (this.selectedDatabase == null)
                        {
                            this.selectedDatabase = this.AvailableDatabases.First();
                        }
                    }
                }

                return this.selectedDatabase;
            }

            set
            {
                if (value == this.selectedDatabase)
                {
                    return;
                }

                this.selectedDatabase = value;
                OnPropertyChanged("SelectedDatabase");

                this.RefreshCommands();
            }
        }

        /// <summary>
        /// Получает список доступных баз данных 
        /// </summary>
        public IList<ITelbebexDatabase> AvailableDatabases
        {
            get
            {
                // After a SqlException the list stays null and is queried again on the next
                // access.
                if (this.availableDatabases == null)
                {
                    try
                    {
                        var service = Container.Resolve<ITelbebexDatabasesCatalogService>();
                        // The list is filtered to this product's id and sorted by company name,
                        // and that order decides the fallback in SelectedDatabase.
                        this.availableDatabases = service.GetAll(Container.Resolve<IDesktopProductIdentifiers>().ProductId).OrderBy(d => d.CompanyName).ToList();
                    }
                    catch (SqlException exception)
                    {
                        Console.WriteLine(exception);
                    }
                }

                return this.availableDatabases;
            }
        }

        /// <summary>
        /// Наименование организации для новой БД
        /// </summary>
        public string NewCompanyName
        {
            get
            {
                return this.newCompanyName;
            }

            set
            {
                if (this.newCompanyName == value)
                {
                    return;
                }

                this.newCompanyName = value;
                OnPropertyChanged("NewCompanyName");

                this.RefreshCommands();
            }
        }

        /// <summary>
        /// Получает или устанавливает флаг использовать для выбора новой БД
        /// </summary>
        public bool UsedForNewDatabase
        {
            get
            {
                return this.usedForNewDatabase;
            }

            set
            {
                if (usedForNewDatabase == value)
                {
                    return;
                }

                this.usedForNewDatabase = value;
                OnPropertyChanged("UsedForNewDatabase");
            }
        }

        /// <summary>
        /// Получает транспортный сервис при необходимости
        /// </summary>
        public ITransferEntitiesService TransferService
        {
            get
            {
                // если транспортный сервис еще не был создан, но была произведена его привязка
                if (this.transferService == null && Container.IsRegistered<ITransferEntitiesService>())
                {
                    this.transferService = Container.Resolve<ITransferEntitiesService>();
                }

                return this.transferService;
            }
        }

        /// <summary>
        /// Подтверждает выбор
        /// </summary>
        public DelegateCommand<object> SaveCommand
        {
            get
            {
                if (this.saveCommand == null)
                {
                    this.saveCommand = new DelegateCommand<object>(this.Save, this.CanSave);
                }

                return this.saveCommand;
            }
        }

        /// <summary>
        /// Выбор новой базы данных
        /// </summary>
        public DelegateCommand<object> SelectNewDatabaseCommand
        {
            get
            {
                if (selectNewDatabaseCommand == null)
                {
                    selectNewDatabaseCommand = new DelegateCommand<object>(
                        arg =>
                        {
                            // This command only confirms an existing database and does nothing in
                            // new-database mode.
                            if (!this.UsedForNewDatabase && this.SaveCommand.CanExecute(null))
                            {
                                this.SaveCommand.Execute(null);
                            }
                        });
                }

                return selectNewDatabaseCommand;
            }
        }

        /// <summary>
        /// Обновляет команды
        /// </summary>
        protected virtual void RefreshCommands()
        {
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Подтверждает выбор БД
        /// </summary>
        /// <param name="param">Параметры команды</param>
        private void Save(object param)
        {
            if (this.TransferService != null)
            {
                // The transfer is prepared before the new database is created or the selection is
                // applied.
                this.TransferService.PrepareTransfer();
            }

            var dbFactory = Container.Resolve<IDatabaseFactory>();

            if (this.UsedForNewDatabase)
            {
                dbFactory.CreateNewDatabaseOnly = true;
                dbFactory.NewCompanyName = this.NewCompanyName;
                // The transfer service may be null here when none is registered.
                dbFactory.CreateNewDatabase(this.TransferService);
            }
            else
            {
                dbFactory.SelectedDatabase = this.SelectedDatabase;
                // SelectedDatabase may be null when no databases could be loaded, and that null is
                // passed to the factory as it is.
                dbFactory.ApplyChanges();
            }

            // закрыть
            this.OnCloseCommandExecute(this);
        }

        /// <summary>
        /// Определяет возможно ли подтверждение выбора БД
        /// </summary>
        /// <param name="param">Параметры команды</param>
        /// <returns>True если возможно подтверждение выбора, иначе False</returns>
        private bool CanSave(object param)
        {
            // Selecting an existing database is allowed once a database is selected. A new database
            // needs a non-empty company name, although a name of spaces only passes.
            if (!this.UsedForNewDatabase)
            {
                return this.SelectedDatabase != null;
            }

            if (!string.IsNullOrEmpty(this.NewCompanyName))
            {
                return true;
            }

            return false;
        }
    }
}

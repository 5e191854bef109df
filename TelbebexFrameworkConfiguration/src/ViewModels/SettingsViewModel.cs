using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Practices.Composite.Presentation.Commands;
using Telbebex.Framework.Core.Interfaces.UI;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;
using Telbebex.Prism.Events;
using Telbebex.Framework.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Configuration.Views;
using System.Windows;
using System.Windows.Data;
using Telbebex.Framework.Core.Helpers;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.ViewModels;

namespace Telbebex.Framework.Configuration.ViewModels
{
  /// <summary>
  /// Модел на изгледа за настройки.
  /// </summary>
  public class SettingsViewModel : BasePageViewModel
  {
    /// <summary>
    /// Модел на страницата за настройки за база данни.
    /// </summary>
    private IDatabaseSettingsPage databaseSettings;

    /// <summary>
    /// Колекция за съхранение на страниците за настройки.
    /// </summary>
    private ObservableCollection<ISettingsPage> pagesInternal;

    /// <summary>
    /// Колекция за съхранение на страниците за настройки.
    /// </summary>
    private ICollectionView pages;

    /// <summary>
    /// Команда за записване.
    /// </summary>
    private DelegateCommand<object> saveCommand;

    /// <summary>
    /// Команда за прилагане.
    /// </summary>
    private DelegateCommand<object> applyCommand;

    /// <summary>
    /// Команда за отказ.
    /// </summary>
    private DelegateCommand<object> cancelCommand;

    /// <summary>
    /// Режим след грешка при свързване с базата.
    /// </summary>
    private bool? connectionFailMode = default(bool?);

    /// <summary>
    /// Колекция от наблюдаващи за промени в страниците
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Полето се използва.")]
    private List<PropertyObserver<BaseViewModel>> pagesObserver = new List<PropertyObserver<BaseViewModel>>();

    /// <summary>
    /// Инициализира нова инстанция на класа <see cref="SettingsViewModel"/>.
    /// </summary>
    /// <param name="connectionFailureMode">if set to <c>true</c> е в състояние за настройване при неуспешна връзка с БД.</param>
    /// <param name="container">Контейнер за инверсия на управление.</param>
    public SettingsViewModel(bool connectionFailureMode, IUnityContainer container)
    {
      /* Задава популярното име на изгледа. */
      this.DisplayName = Translator.GetString("strSettings");
      // Container is assigned before GetDatabaseSettings and the DatabaseSettings getter use it,
      // so it must stay ahead of them.
      this.Container = container;
      this.databaseSettings = this.GetDatabaseSettings();

      // The database page is added before ConnectionFailMode is set, so RemoveNonDatabasePages
      // keeps it as the only page when the mode is on.
      this.PagesInternal.Add(this.DatabaseSettings);

      /* При неуспешна конекция от главния изглед е в режим настройка на базата. */
      this.ConnectionFailMode = connectionFailureMode;
      // A null event is tolerated, and then the skin handler is simply not attached.
      SkinChangedEvent skinChangedEvent = container.Resolve<IEventAggregator>().GetEvent<SkinChangedEvent>();
      if (skinChangedEvent != null)
        skinChangedEvent.Subscribe(OnSkinChanged);

      // The shortcut menu is built from the command properties, which create the commands on first
      // access.
      this.InitShortcutCommands();
    }

    /// <summary>
    /// Свойство за достъп до страницата за настройки на базата данни.
    /// </summary>
    public IDatabaseSettingsPage DatabaseSettings
    {
      get
      {
        if (this.databaseSettings == null)
        {
          this.databaseSettings = this.Container.Resolve<IDatabaseSettingsPage>();
        }

        return this.databaseSettings;
      }
    }

    /// <summary>
    /// Свойство за съхранение на страниците за настройки.
    /// </summary>
    private ObservableCollection<ISettingsPage> PagesInternal
    {
      get
      {
        if (this.pagesInternal == null)
        {
          this.pagesInternal = new ObservableCollection<ISettingsPage>();
          this.pagesInternal.CollectionChanged += PagesInternal_CollectionChanged;
        }

        return this.pagesInternal;
      }
    }

    /// <summary>
    /// Свойство за страниците с опции.
    /// </summary>
    public ICollectionView Pages
    {
      get
      {
        if (this.pages == null)
        {
          this.pages = CollectionViewSource.GetDefaultView(this.PagesInternal);
          // Pages are shown by PageOrder, whatever order they were added in, so each page must
          // expose a PageOrder property.
          this.pages.SortDescriptions.Add(new SortDescription("PageOrder", ListSortDirection.Ascending));
        }

        return this.pages;
      }
    }

    /// <summary>
    /// Свойство за достъп до режима след грешка при свързване с базата.
    /// </summary>
    public bool ConnectionFailMode
    {
      get
      {
        return this.connectionFailMode.HasValue && this.connectionFailMode.Value;
      }

      set
      {
        // Setting the same value again does nothing, so the menu, toolbar and page reload are not
        // repeated.
        if (this.connectionFailMode.HasValue && this.connectionFailMode.Value == value) return;
        this.connectionFailMode = value;
        this.DatabaseSettings.ConnectionFailMode = value;

        this.OnPropertyChanged("ConnectionFailMode");
        // While the database cannot be reached, the shell menu, toolbar, key bindings and status
        // bar are disabled, so only this view can be used.
        this.Container.Resolve<IMainMenuManagerService>().MainMenuEnabled = !value;
        this.Container.Resolve<IToolBarManagerService>().ToolBarEnabled = !value;
        this.Container.Resolve<IMainWindowService>().InputBindingsEnabled = !value;
        this.Container.Resolve<IStatusBarManagerService>().StatusBarEnabled = !value;

        // Leaving fail mode reloads every non-database page, and entering it leaves only the
        // database page.
        if (!value)
        {
          this.RefreshNonDatabasePages();
        }
        else
        {
          this.RemoveNonDatabasePages();
        }
      }
    }

    /// <summary>
    /// Свойство за достъп до команда Запиши.
    /// </summary>
    public DelegateCommand<object> SaveCommand
    {
      get
      {
        if (this.saveCommand == null)
        {
          this.saveCommand = new DelegateCommand<object>(p =>
              {
                // The view closes only when Save reports success; a cancelled prompt or a failed
                // apply keeps it open.
                if (Save())
                  base.OnRequestClose(this);
              }, CanExecuteSave);
        }
        return this.saveCommand;
      }
    }

    /// <summary>
    /// Свойство за достъп до команда Приложи.
    /// </summary>
    public DelegateCommand<object> ApplyCommand
    {
      get
      {
        if (this.applyCommand == null)
        {
          this.applyCommand = new DelegateCommand<object>(p =>
          {
            // Apply keeps the view open, and the save command is refreshed because a successful
            // save clears IsChanged.
            Save();
            this.SaveCommand.RaiseCanExecuteChanged();
          });
        }
        return this.applyCommand;
      }
    }

    /// <summary>
    /// Свойство за достъп до команда Отмени.
    /// </summary>
    public DelegateCommand<object> CancelCommand
    {
      get
      {
        if (this.cancelCommand == null)
        {
          this.cancelCommand = new DelegateCommand<object>(p => OnCloseCommandExecute(p));
        }
        return this.cancelCommand;
      }
    }

    /// <summary>
    /// Освобождава ресурсите.
    /// </summary>
    /// <param name="disposing">Флаг, указващ дали командата идва от потребителя или системата.</param>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        if (this.pagesInternal != null)
          this.pagesInternal.CollectionChanged -= PagesInternal_CollectionChanged;

        // Dropping the observer list releases the property observers that keep the pages linked to
        // this view.
        this.pagesObserver = null;
      }
    }

    /// <summary>
    /// Метод за валидация.
    /// </summary>
    /// <returns>Списък със съобщения</returns>
    public List<ValidationResult> Validate()
    {
      List<ValidationResult> messages = new List<ValidationResult>();
      foreach (ISettingsPage page in this.Pages)
      {
        messages.AddRange(page.Validate());
      }

      // All validation messages, including successful ones, are published to the shell and also
      // stored on this view.
      this.Container.Resolve<IEventAggregator>().GetEvent<ShellUserInfoMessageChangedEvent>().Publish(messages);
      this.NotificationMessages = messages;
      return messages;
    }

    /// <summary>
    /// Регистриране на обработчици на събития за CollectionChanged на колекционата PagesInternal.
    /// </summary>
    /// <param name="sender">Колекцията, която е генерирала събитието.</param>
    /// <param name="e">Аргументите за събитието.</param>
    private void PagesInternal_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Only added items are observed; removed pages keep their observers in the list until the
      // view is disposed.
      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
      {
        foreach (object item in e.NewItems)
        {
          BaseViewModel viewModel = item as BaseViewModel;
          if (viewModel == null)
          { continue; }
          else

            pagesObserver.Add(new Telbebex.Framework.Core.Helpers.PropertyObserver<BaseViewModel>(viewModel)
                  .RegisterHandler(m => m.IsChanged, m =>
                  {
                    // A page change only ever sets IsChanged to true; clearing it is left to Save.
                    if (m.IsChanged) base.IsChanged = true;
                    this.SaveCommand.RaiseCanExecuteChanged();
                  })
              );
        }
      }
    }

    /// <summary>
    /// Метод за проверка дали може да бъде изпълнена командата за запис.
    /// </summary>
    /// <param name="o">Параметър на командата.</param>
    /// <returns>True, ако може да бъде изпълнена командата.</returns>
    private bool CanExecuteSave(object o)
    {
      return base.IsChanged;
    }

    /// <summary>
    /// Инициализация на пряко достъпните команди.
    /// </summary>
    private void InitShortcutCommands()
    {
      ShellCommandsMenuGroupBase shortcutCommands = Container.Resolve<ShellCommandsMenuGroupBase>();
      shortcutCommands.Header = Translator.GetString("strSettings");

      shortcutCommands.AddItem(Translator.GetString("strSave"), this.SaveCommand);
      shortcutCommands.AddItem(Translator.GetString("strApply"), this.ApplyCommand);
      shortcutCommands.AddItem(Translator.GetString("strCancel"), this.CancelCommand);

      this.ShellCommandsMenu = shortcutCommands;
    }

    /// <summary>
    /// Запис на настройките.
    /// </summary>
    /// <returns>True, ако записа е успешен.</returns>
    private bool Save()
    {
      List<ValidationResult> validationResult = this.Validate();
      // Any result that is not Success needs the user to confirm through the prompt before saving
      // goes on.
      if (validationResult.Any(vr => vr.ErrorLevel != ErrorLevel.NoError))
        if (!Container.Resolve<IDialogWindowManagerService>().ShowValidationPrompt(validationResult)) return false;

      bool isDatabaseChanged = this.DatabaseSettings.IsDatabaseChanged;
      // More than one open page means tabs other than this one exist, and a database change closes
      // them only after the user answers Yes.
      if (isDatabaseChanged && this.Container.Resolve<IPageManagerService>().Pages.Count() > 1)
      {
        MessageBoxResult messageBoxResult = Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
          string.Format(Translator.GetString("strCloseTabsWarning"), this.DatabaseSettings.SelectedCompanyName),
          Translator.GetString("strAttention"),
          MessageBoxButton.YesNo,
          MessageBoxImage.Question);

        if (messageBoxResult != MessageBoxResult.Yes) return false;

        this.Container.Resolve<IPageManagerService>().RemoveAllButThis(this);
      }

      // The database is applied first so that reloaded pages and later page applies work against
      // the new database.
      if (!this.DatabaseSettings.ApplyChanges()) return false;

      if (isDatabaseChanged)
      {
        // After a database change the non-database pages are rebuilt, so the loop below sees fresh
        // pages that are usually unchanged.
        RefreshNonDatabasePages();
      }

      foreach (ISettingsPage page in this.PagesInternal.Where(p => p.IsChanged))
      {
        // The first page that fails stops the save; pages already applied stay applied and
        // IsChanged stays true.
        if (!page.ApplyChanges()) return false;
      }

      // A successful save leaves connection-failure mode, which turns the shell back on and, if
      // the mode was on, loads the standard pages.
      this.ConnectionFailMode = false;
      this.IsChanged = false;
      return true;
    }

    /// <summary>
    /// Изпълнява командата за затваряне на изгледа.
    /// </summary>
    /// <param name="parameter">Параметри</param>
    protected override void OnCloseCommandExecute(object parameter)
    {
      // With no database connection the view cannot just close; the user either quits the
      // application or stays here.
      if (this.ConnectionFailMode)
      {
        if (Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
            Translator.GetString("strSettingsNoConnectionExitWarning"),
            Translator.GetString("strAttention"),
            MessageBoxButton.YesNo,
            MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
          Application.Current.Shutdown();
        else
          return;
      }

      foreach (ISettingsPage page in this.Pages)
        page.CancelChanges();

      base.OnCloseCommandExecute(parameter);
    }

    #region Database Settings

    /// <summary>
    /// Метод за създаване на страница за настройки на базата данни.
    /// </summary>
    /// <returns>Страница за настройки на базата данни.</returns>
    private IDatabaseSettingsPage GetDatabaseSettings()
    {
      IDatabaseSettingsPage databaseSettingsViewModel = Container.Resolve<IDatabaseSettingsPage>();
      DatabaseSettingsView databaseSettingsView = Container.Resolve<DatabaseSettingsView>();
      databaseSettingsView.DataContext = databaseSettingsViewModel;
      databaseSettingsViewModel.View = databaseSettingsView;

    return databaseSettingsViewModel;  
    }

    /// <summary>
    /// Метод за изтриване на страниците, които не са за настройки за база данни.
    /// </summary>
    private void RemoveNonDatabasePages()
    {
      // The list is copied first because removing items while enumerating the collection would
      // invalidate the enumeration.
      List<ISettingsPage> pages = this.PagesInternal.Where(p => p != this.DatabaseSettings).ToList();
      foreach (var page in pages)
        this.PagesInternal.Remove(page);

      // Keeps a valid current page selected after the collection changes.
      this.Pages.MoveCurrentToFirst();
    }

    /// <summary>
    /// Метод за добавяне на стандартни страници.
    /// </summary>
    private void AddNonDatabasePages()
    {
      foreach (var page in this.Container.Resolve<ISettingsPageFactory>().GetSettingsPages())
        this.PagesInternal.Add(page);

      this.Pages.MoveCurrentToFirst();
    }

    /// <summary>
    /// Метод за презареждане на страниците, които не са за база данни.
    /// </summary>
    private void RefreshNonDatabasePages()
    {
      this.RemoveNonDatabasePages();
      this.AddNonDatabasePages();
    }
    #endregion Database Settings
    #region skin
    /// <summary>
    /// Извиква се при публикуване на събитието SkinChangedEvent.
    /// </summary>
    /// <param name="obj">Обект</param>
    private void OnSkinChanged(object obj)
    {
      // Re-applies sorting and grouping so the page templates pick up the new skin.
      Pages.Refresh();
    }
    #endregion skin
  }
}

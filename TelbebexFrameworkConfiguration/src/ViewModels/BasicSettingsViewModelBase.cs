using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.UI;
using Telbebex.Framework.Core.ViewModels;
using Unity;

namespace Telbebex.Framework.Configuration.ViewModels
{
    /// <summary>
    /// Модель для экрана общих настроек (настроек системы)
    /// </summary>
    public class BasicSettingsViewModelBase : BasePageViewModel, ISettingsPage
    {
        /// <summary>
        /// Доступные в системе культуры
        /// </summary>
        private List<CultureInfo> availableCultures;

        /// <summary>
        /// Выбранная культура
        /// </summary>
        private CultureInfo selectedCulture;

        /// <summary>
        /// Инициализирует новый экземпляр класса BasicSettingsViewModelBase
        /// </summary>
        /// <param name="container">Контейнер </param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Call overridable method in constructor")]
        public BasicSettingsViewModelBase(IUnityContainer container)
            : base(container)
        {
            // IsInitializing is on while the settings load, and IsChanged is reset afterwards, so
            // loading does not count as a user change.
            IsInitializing = true;

            DisplayName = Translator.GetString("strBasicSettings");

            ConfigurationService = Container.Resolve<IConfigurationServiceBase>();

            // Both calls are virtual and run in the base constructor, before any subclass
            // constructor body, so overrides must not rely on subclass fields.
            InitShortcutCommands();

            LoadSettings();

            IsChanged = false;
            IsInitializing = false;
        }

        /// <summary>
        /// Получает сервис конфигурации
        /// </summary>
        protected IConfigurationServiceBase ConfigurationService
        {
            get;
            private set;
        }

        /// <summary>
        /// Получает cписок доступных в системе культур
        /// </summary>
        public List<CultureInfo> AvailableCultures
        {
            get
            {
                if (availableCultures == null)
                {
                    availableCultures = GetAvailableCultures();
                }

                return availableCultures;
            }
        }

        /// <summary>
        /// Получает или устанавливает выбранную культуру 
        /// </summary>
        public CultureInfo SelectedCulture
        {
            get
            {
                if (selectedCulture == null)
                {
                    // With no selection, the first available culture is used, and null if the list
                    // is empty.
                    selectedCulture = AvailableCultures.FirstOrDefault();
                }

                return selectedCulture;
            }

            set
            {
                if (value != selectedCulture)
                {
                    selectedCulture = value;
                    IsChanged = true;
                }
            }
        }

        #region Реализация интерфейса ISettingsPage

        /// <summary>
        /// Получает порядок этой страницы в дереве страниц настроек
        /// </summary>
        public int PageOrder
        {
            get { return 0; }
        }

        /// <summary>
        /// Проводит подтверждение изменений на этой странице
        /// </summary>
        /// <returns>Возвращает true в случае успеха</returns>
        public virtual bool ApplyChanges()
        {
            // When nothing changed, nothing is written, and the call still reports success.
            if (!IsChanged)
            {
                return true;
            }

            // The culture is stored by name, for example "ru-RU", and LoadSettings reads it back
            // in that form.
            ConfigurationService.SetLocalConfiguration(ConfigurationKeyBase.ApplicationCulture, SelectedCulture.Name);

            IsChanged = false;
            return true;
        }

        /// <summary>
        /// Проводит отмену изменений на этой странице
        /// </summary>
        public virtual void CancelChanges()
        {
        }

        /// <summary>
        /// Проводит проверку связанных с этой страницей свойств
        /// </summary>
        /// <returns>Возвращает список для ошибок</returns>
        public virtual List<ValidationResult> Validate()
        {
            return new List<ValidationResult>();
        }

        #endregion Реализация интерфейса ISettingsPage

        /// <summary>
        /// Получает список доступных культур
        /// </summary>
        /// <returns>Список культур</returns>
        private List<CultureInfo> GetAvailableCultures()
        {
            // The list is built once and cached by AvailableCultures.
            return Translator.Current.AvailableCultures().ToList();
        }

        /// <summary>
        /// Инициализирует команды быстрого доступа
        /// </summary>
        protected virtual void InitShortcutCommands()
        {
            var commandsMenu = Container.Resolve<ShellCommandsMenuGroupBase>();
            commandsMenu.Header = Translator.GetString("strBasicSettings");
            ShellCommandsMenu = commandsMenu;
        }

        /// <summary>
        /// Загружает настройки системы
        /// </summary>
        protected virtual void LoadSettings()
        {
            var culture = ConfigurationService.GetLocalConfiguration(ConfigurationKeyBase.ApplicationCulture) as string;
            // An unknown culture name makes the CultureInfo constructor throw, and this exception
            // is not caught here.
            var cultureInfo = culture != null ? new CultureInfo(culture) : null;

            // Cultures are matched by LCID. A stored culture that is not in the list falls back to
            // the first available one.
            SelectedCulture = cultureInfo != null && AvailableCultures.Exists(c => c.LCID == cultureInfo.LCID) ? cultureInfo : AvailableCultures.FirstOrDefault();
        }
    }
}

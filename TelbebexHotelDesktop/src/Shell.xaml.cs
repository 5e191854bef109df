using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Services;
using Unity;

namespace Telbebex.Hotel.Desktop
{
    /// <summary>
    /// The main window: the main menu, the toolbar, the page area and the status bar, bound to the
    /// shell services.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell(IUnityContainer container)
        {
            this.MainMenu = (MainMenuManagerService)container.Resolve<IMainMenuManagerService>();
            this.ToolBar = (ToolBarManagerService)container.Resolve<IToolBarManagerService>();
            this.StatusBar = (StatusBarManagerService)container.Resolve<IStatusBarManagerService>();
            this.Pages = (PageManagerService)container.Resolve<IPageManagerService>();
            this.MainWindow = (MainWindowService)container.Resolve<IMainWindowService>();

            this.InitializeComponent();
            this.DataContext = this;

            this.MainWindow.PropertyChanged += this.OnMainWindowPropertyChanged;
            this.UpdateInputBindings();
        }

        public MainMenuManagerService MainMenu { get; }

        public ToolBarManagerService ToolBar { get; }

        public StatusBarManagerService StatusBar { get; }

        public PageManagerService Pages { get; }

        public MainWindowService MainWindow { get; }

        private void OnMainWindowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainWindowService.InputBindingsEnabled))
            {
                this.UpdateInputBindings();
            }
        }

        /// <summary>
        /// Binds the menu items' shortcuts that have a key, while the key bindings are enabled.
        /// </summary>
        private void UpdateInputBindings()
        {
            this.InputBindings.Clear();
            if (!this.MainWindow.InputBindingsEnabled || this.MainMenu.ShortcutKeysService == null)
            {
                return;
            }

            foreach (var shortcut in this.MainMenu.ShortcutKeysService.Shortcuts.Where(s => s.Value.Key != Key.None))
            {
                ShellItem item = this.MainMenu[shortcut.Key];
                if (item?.Command != null)
                {
                    this.InputBindings.Add(new KeyBinding(item.Command, shortcut.Value.Key, shortcut.Value.ModifierKeys));
                }
            }
        }
    }
}

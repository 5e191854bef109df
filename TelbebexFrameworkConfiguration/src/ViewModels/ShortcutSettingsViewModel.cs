/*
 * Presents the shortcut settings page. It wraps every shortcut from IShortcutKeysService in a
 * ShortcutSettingsLightViewModel, then groups and sorts them for display. The keys offered for
 * editing depend on whether the selected shortcut is read-only. A PropertyObserver on the selected
 * shortcut marks the page changed and enables Save. On save, duplicated key combinations are
 * reported as warnings the user may accept; after that each wrapper and then the service save.
 * Print lays the same shortcuts out as one table per shortcut type.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Framework.Configuration.Helpers;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Events;
using Telbebex.Framework.Core.Helpers;
using Telbebex.Framework.Core.Interfaces.Helpers;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Prism.Events;
using Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Key = System.Windows.Input.Key;
using ValidationResult = Telbebex.Core.Validation.ValidationResult;

namespace Telbebex.Framework.Configuration.ViewModels
{
    /// <summary>
    /// The shortcut settings view model.
    /// </summary>
    public class ShortcutSettingsViewModel : BasePageViewModel
    {
        #region ================Private fields=================

        /// <summary>
        /// Instance of <see cref="IShortcutKeysService"/>.
        /// </summary>
        private IShortcutKeysService shortcutKeys;

        /// <summary>
        /// The selected shortcut.
        /// </summary>
        private ShortcutSettingsLightViewModel selectedShortcut;

        /// <summary>
        /// The shortcuts.
        /// </summary>
        private ObservableCollection<ShortcutSettingsLightViewModel> shortcuts;

        /// <summary>
        /// The keys.
        /// </summary>
        private IEnumerable<Key> keys;

        /// <summary>
        /// The modifier keys.
        /// </summary>
        private IEnumerable<ModifierKeys> modifierKeys;

        /// <summary>
        /// The restore default value command.
        /// </summary>
        private DelegateCommand<object> restoreDefaultCommand;

        /// <summary>
        /// The restore default all value command.
        /// </summary>
        private DelegateCommand<object> restoreDefaultAllCommand;

        /// <summary>
        /// The save command.
        /// </summary>
        private DelegateCommand<object> saveCommand;

        /// <summary>
        /// The print command.
        /// </summary>
        private DelegateCommand<object> printCommand;

        /// <summary>
        /// The shortcut observer.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Полето се използва.")]
        private PropertyObserver<ShortcutSettingsLightViewModel> shortcutObserver;

        #endregion

        #region ================= Publics fields ==================
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutSettingsViewModel"/> class.
        /// </summary>
        /// <param name="container"> Unity container. </param>
        public ShortcutSettingsViewModel(IUnityContainer container)
        {
            // Container must be assigned first, because the Resolve call and InitShortcutCommands
            // both read it.
            Container = container;
            DisplayName = Translator.GetString("strShortcuts"); // Клавишни комбинации
            this.shortcutKeys = this.Container.Resolve<IShortcutKeysService>();
            this.InitShortcutCommands();
        }
        #endregion

        #region ===========Properties============
        /// <summary>
        /// Gets a Shortcuts.
        /// </summary>
        public ObservableCollection<ShortcutSettingsLightViewModel> Shortcuts
        {
            get
            {
                // Built once on first access from the service's Shortcuts.Values, so the list is a
                // fixed set of wrappers from then on.
                if (shortcuts == null)
                {
                    // Specifies grouping.
                    shortcuts = new ObservableCollection<ShortcutSettingsLightViewModel>(
                    shortcutKeys.Shortcuts.Values
                        .Select(shd => new ShortcutSettingsLightViewModel(this.Container, shd)));
                    // Grouping and sorting go on the collection's default view, which WPF bindings
                    // to this collection share; the collection itself keeps the service's order.
                    var collectionView = CollectionViewSource.GetDefaultView(shortcuts);
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ShortcutType"));

                    // Sorting by ShortcutType first keeps each group contiguous; the name sort
                    // then orders entries within a group.
                    collectionView.SortDescriptions.Add(
                        new SortDescription("ShortcutType", ListSortDirection.Ascending));
                    collectionView.SortDescriptions.Add(
                        new SortDescription("ShortcutData.Name", ListSortDirection.Ascending));
                }

                return shortcuts;
            }
        }

        /// <summary>
        /// Gets or sets a SelectedShortcut.
        /// </summary>
        public ShortcutSettingsLightViewModel SelectedShortcut
        {
            get
            {
                return this.selectedShortcut;
            }

            set
            {
                // The reference check skips re-notifying and re-registering the observer when the
                // same shortcut is selected again.
                if (this.selectedShortcut == value)
                {
                    return;
                }

                this.selectedShortcut = value;
                OnPropertyChanged("SelectedShortcut");
                this.SelectedShortcutChanged();
            }
        }

        /// <summary>
        /// Gets a Keys.
        /// </summary>
        public IEnumerable<Key> Keys
        {
            get
            {
                if (keys == null)
                {
                    // The enum values are cached once, but the filter is applied anew on every
                    // get, so raising Keys after a selection change yields the list for the new
                    // shortcut.
                    keys = Enum.GetValues(typeof(Key)).Cast<Key>();
                }

                return keys.Where(this.KeysPredicate);
            }
        }

        /// <summary>
        /// Gets the keys predicate.
        /// </summary>
        private Func<Key, bool> KeysPredicate
        {
            get
            {
                // With no selection or a read-only shortcut every Key passes, so any existing key
                // can be shown. An editable shortcut gets the WPF Key ranges D0 to Z (digits and
                // letters), End to Down (End, Home and the arrows) and F1 to F12. For example,
                // Key.A passes and Key.Enter does not.
                return this.SelectedShortcut == null || this.SelectedShortcut.IsReadOnly
                    ? (Func<Key, bool>)(k => true)
                    : k => (k >= Key.D0 && k <= Key.Z) || (k >= Key.End && k <= Key.Down)
                    || (k >= Key.F1 && k <= Key.F12);
            }
        }

        /// <summary>
        /// Gets a ModifierKeys.
        /// </summary>
        public IEnumerable<ModifierKeys> ModifierKeys
        {
            get
            {
                // Cached on first access; lists the single named values None, Alt, Control and
                // Shift, and flag combinations are not among them.
                return modifierKeys ??
                       (modifierKeys =
                           Enum.GetValues(typeof(ModifierKeys)).Cast<ModifierKeys>().Where(km => km != System.Windows.Input.ModifierKeys.Windows));
            }
        }

        /// <summary>
        /// Determines whether all the shortcuts are readonly.
        /// </summary>
        public bool AreAllShortcutsReadOnly
        {
            get
            {
                // Forces the Shortcuts list to be built; All returns true when the list is empty.
                return this.Shortcuts.All(sh => sh.IsReadOnly);
            }
        }

        /// <summary>
        /// Gets the Restore Default Value Command.
        /// </summary>
        public DelegateCommand<object> RestoreDefaultCommand
        {
            get
            {
                // Acts on the current selection; a null or read-only selection is ignored inside
                // RestoreDefaultShortcut. Unlike the restore-all command, it sets no IsChanged
                // here.
                return restoreDefaultCommand ??
                       (restoreDefaultCommand = new DelegateCommand<object>(arg => this.RestoreDefaultShortcut(this.SelectedShortcut)));
            }
        }

        /// <summary>
        /// Gets the Restore Default All Value Command.
        /// </summary>
        public DelegateCommand<object> RestoreDefaultAllCommand
        {
            get
            {
                return restoreDefaultAllCommand ?? (restoreDefaultAllCommand = new DelegateCommand<object>(arg =>
                {
                    // Any answer other than Yes leaves every shortcut untouched.
                    if (this.Container.Resolve<IDialogWindowManagerService>().ShowMessageBox(Translator.GetString("strRestoreDefaultShortcutsQuestion"), Translator.GetString("strAttention"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    foreach (var shortcut in this.Shortcuts)
                    {
                        this.RestoreDefaultShortcut(shortcut);
                    }

                    // The page is marked changed and Save re-evaluated here because only the
                    // selected shortcut is observed. Restoring the others raises no change through
                    // the observer.
                    this.IsChanged = true;
                    SaveCommand.RaiseCanExecuteChanged();
                }));
            }
        }

        /// <summary>
        /// Gets the Save Command.
        /// </summary>
        public DelegateCommand<object> SaveCommand
        {
            get
            {
                return saveCommand ??
                       (saveCommand =
                           new DelegateCommand<object>(
                               arg =>
                               {
                                   // The page closes only when ApplyChanges returns true;
                                   // declining the validation prompt keeps it open with nothing
                                   // saved.
                                   if (this.ApplyChanges())
                                   {
                                       this.OnCloseCommandExecute(null);
                                   }
                               }, this.CanExecuteSave));
            }
        }

        /// <summary>
        /// Gets the Print Command.
        /// </summary>
        public DelegateCommand<object> PrintCommand
        {
            get
            {
                return printCommand ?? (printCommand = new DelegateCommand<object>(arg => this.Print()));
            }
        }
        #endregion
        #region ============Private methods============

        /// <summary>
        /// Executes when selected ShortcutChanged.
        /// </summary>
        private void SelectedShortcutChanged()
        {
            // Keys can change.
            this.OnPropertyChanged("Keys");

            // Observes a PropertyObserver.
            this.shortcutObserver =
                new PropertyObserver<ShortcutSettingsLightViewModel>(this.SelectedShortcut).RegisterHandler(
                    sh => sh.IsChanged, arg =>
                    {
                        // Any change of the selected shortcut's IsChanged marks the page changed,
                        // even a change back to false, and makes Save re-query CanExecuteSave.
                        this.IsChanged = true;
                        SaveCommand.RaiseCanExecuteChanged();
                    });
        }

        /// <summary>
        /// Determines whether the Can Execute Save.
        /// </summary>
        /// <param name="o"> The data object. </param>
        /// <returns> True if the Can Execute Save; otherwise false. </returns>
        private bool CanExecuteSave(object o)
        {
            // Save stays disabled until a shortcut change is reported.
            return this.IsChanged;
        }

        /// <summary>
        /// Initializes the shortcut commands.
        /// </summary>
        private void InitShortcutCommands()
        {
            // The menu group comes from the container and gets Print, Save and Cancel with their
            // shortcut texts. The explicit cast requires CloseCommand to be a
            // DelegateCommand<object> at runtime, otherwise it throws InvalidCastException.
            var shortcutCommands = this.Container.Resolve<ShellCommandsMenuGroupBase>();
            shortcutCommands.Header = Translator.GetString("strShortcuts");
            shortcutCommands.AddItem(Translator.GetString("strPrint"), this.PrintCommand, BaseShortcutKeyText.BasePrintShortcut);
            shortcutCommands.AddItem(Translator.GetString("strSave"), this.SaveCommand, BaseShortcutKeyText.SaveShortcut);
            shortcutCommands.AddItem(Translator.GetString("strCancel"), (DelegateCommand<object>)this.CloseCommand, BaseShortcutKeyText.CancelShortcut);

            this.ShellCommandsMenu = shortcutCommands;
        }

        /// <summary>
        /// Handles the print command.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Services")]
        private void Print()
        {
            var doc = new FlowDocument();
            var shortcutTypeConverter = new GroupHeaderConverter();

            // GroupBy keeps groups in the order their types first appear in Shortcuts, not the
            // view's sort; each group adds a bold header paragraph, named through
            // GroupHeaderConverter, followed by its table.
            foreach (var shGroup in this.Shortcuts.GroupBy(sh => sh.ShortcutType))
            {
                // Creates table.
                var table = new Table();

                doc.Blocks.Add(new Paragraph(new Run(shortcutTypeConverter.Convert(shGroup.Key, null, null, null) as string))
                {
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(5, 0, 0, 0)
                });

                doc.Blocks.Add(table);

                // Sets cell spacing.
                table.CellSpacing = 5;

                // Creates and initializes a TableRowGroup.
                table.RowGroups.Add(new TableRowGroup());
                // Rows are ordered by shortcut name; each has two cells, the name aligned left and
                // KeysText centered, all in the table's single row group.
                foreach (var sh in shGroup.OrderBy(sh => sh.ShortcutData.Name))
                {
                    // Create and initializes a new TableRow.
                    var tableRow = new TableRow();

                    // Adds TableRow to TableRowGroup.
                    tableRow.Cells.Add(new TableCell(
                        new Paragraph(new Run(sh.ShortcutData.Name)))
                    {
                        TextAlignment = TextAlignment.Left
                    });
                    tableRow.Cells.Add(new TableCell(
                        new Paragraph(new Run(sh.KeysText)))
                    {
                        TextAlignment = TextAlignment.Center
                    });

                    table.RowGroups[0].Rows.Add(tableRow);
                }
            }

            // Create a PrintDialog and show it.
            var printDialog = new PrintDialog();

            // Sets print properties.
            doc.PageHeight = printDialog.PrintableAreaHeight;
            // Page size comes from the dialog's printable area, read before the dialog is shown.
            doc.PageWidth = printDialog.PrintableAreaWidth;
            doc.PagePadding = new Thickness(30);
            doc.ColumnGap = 10;
            // Setting the column width to the full printable width keeps the FlowDocument in a
            // single column instead of splitting it into several.
            doc.ColumnWidth = printDialog.PrintableAreaWidth;

            // ShowDialog returns a nullable bool, so both Cancel and null skip printing.
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, Translator.GetString("strShortcuts"));
            }
        }

        /// <summary>
        /// Restores the default shortcut.
        /// </summary>
        /// <param name="shortcut">Shortcut to be restored. </param>
        private void RestoreDefaultShortcut(ShortcutSettingsLightViewModel shortcut)
        {
            // Null and read-only shortcuts are left as they are.
            if (shortcut == null || shortcut.IsReadOnly)
            {
                return;
            }

            IShortcutData defaultShortcutData = shortcutKeys.GetDefaultShortcutData(shortcut.ShortcutData);
            // When the service has no default for this shortcut, it keeps its current keys.
            if (defaultShortcutData == null)
            {
                return;
            }

            // Only Key and ModifierKeys are restored; the default data's other values are not
            // copied.
            shortcut.Key = defaultShortcutData.Key;
            shortcut.ModifierKeys = defaultShortcutData.ModifierKeys;
        }

        /// <summary>
        /// Applies changes.
        /// </summary>
        public bool ApplyChanges()
        {
            // Finds the errors and write them in NotificationMessages.
            List<ValidationResult> validationResults = this.Validate();

            // Warns user for possible error and cancel save if he wish to.
            this.Container.Resolve<IEventAggregator>().GetEvent<ShellUserInfoMessageChangedEvent>().Publish(validationResults);
            // The results are both published to the shell's info message event and kept in
            // NotificationMessages before the prompt is shown.
            this.NotificationMessages = validationResults;
            // Validate only produces Noncritical results, so any duplicated combination brings up
            // the prompt; a false answer returns before anything is saved.
            if (validationResults.Any(vr => vr.ErrorLevel != ErrorLevel.NoError))
            {
                bool userChoice = this.Container.Resolve<IDialogWindowManagerService>().ShowValidationPrompt(validationResults);
                if (!userChoice)
                {
                    return false;
                }
            }

            // Saves customized shortcuts.
            foreach (ShortcutSettingsLightViewModel shLight in this.Shortcuts)
            {
                // Every wrapper saves its own changes first; the service's Save runs only after
                // all of them.
                shLight.SaveChanges();
            }

            this.shortcutKeys.Save();
            return true;
        }

        /// <summary>
        /// Validates shortcut settings.
        /// </summary>
        public List<ValidationResult> Validate()
        {
            // Only Predefined and Plugins shortcuts are checked, and other types are ignored.
            // Entries are grouped by the pair Key plus ModifierKeys, and a group is reported when
            // it has more than one entry and at least one Predefined. Example: a Predefined entry
            // and a Plugins entry on Control+S form a group of 2 and give one warning. Two Plugins
            // entries on the same keys give none.
            var validationResults = new List<ValidationResult>();

            // Extracts duplicated keys.
            var duplicatedKeys = this.Shortcuts.Where(sh => sh.ShortcutType == ShortcutType.Predefined || sh.ShortcutType == ShortcutType.Plugins).GroupBy(sh => new { sh.Key, sh.ModifierKeys }).Where(gr => gr.Count() > 1 && gr.Any(sh => sh.ShortcutType == ShortcutType.Predefined));

            // Prepares ValidationResults.
            foreach (var gr in duplicatedKeys)
            {
                // The message shows the first entry's KeysText and the group's size, with no
                // reference object attached.
                validationResults.Add(new ValidationResult(ErrorLevel.Noncritical, string.Format(Translator.GetString("strWarningDuplicatedKeyShortcut"), gr.First().KeysText, gr.Count()), null));
            }

            return validationResults;
        }
        #endregion
    }
}

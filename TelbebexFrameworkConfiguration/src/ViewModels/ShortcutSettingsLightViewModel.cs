using System.Linq;
using System.Text;
using System.Windows.Input;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Helpers.ShortcutKeys;
using Telbebex.Framework.Core.Interfaces.Helpers;
using Unity;
using Telbebex.Framework.Core.Common;

namespace Telbebex.Framework.Configuration.ViewModels
{
  /// <summary>
  /// Модел на изглед за контрола за преглед и редактиране на пряк път.
  /// </summary>
  public class ShortcutSettingsLightViewModel : BaseViewModel
  {
    /// <summary>
    /// Данни за прекия път
    /// </summary>
    private IShortcutData shortcutData;

    /// <summary>
    /// Клавишът за прекия път. Използва се при промяна.
    /// </summary>
    private Key? key = null;

    /// <summary>
    /// Допълнителните клавиши за прекия път. Използва се при промяна.
    /// </summary>
    private ModifierKeys? modifierKeys = null;

    /// <summary>
    /// Инициализира нова инстанция на класа <see cref="ShortcutSettingsLightViewModel"/>.
    /// </summary>
    /// <param name="container">Контейнер за инверсия на управление.</param>
    /// <param name="shortcutData">Данни за съответства с този изглед.</param>
    public ShortcutSettingsLightViewModel(IUnityContainer container, IShortcutData shortcutData)
    {
      this.Container = container;
      this.shortcutData = shortcutData;
      this.IsChanged = false;
    }

    /// <summary>
    /// Свойство за достъп до данните на прекия път.
    /// </summary>
    public IShortcutData ShortcutData
    {
      get
      {
        return shortcutData;
      }
    }

    /// <summary>
    /// Свойство за достъп до клавиша на прекия път.
    /// </summary>
    public Key Key
    {
      get
      {
        // The value is read lazily from the shortcut data and then kept locally, so edits do not
        // touch the data until SaveChanges runs.
        if (!key.HasValue)
        {
          key = this.shortcutData.Key;
        }

        return key.Value;
      }
      set
      {
        // Comparing with the nullable field means the first assignment always goes through, even
        // when it matches the stored key.
        if (key == value) return;

        key = value;
        // The extra argument appears to mark the view as changed, which SaveChanges relies on;
        // KeysText is derived, so it is raised as well.
        this.OnPropertyChanged("Key", true);
        this.OnPropertyChanged("KeysText");
      }
    }

    /// <summary>
    /// Свойство за достъп до допълнителните клавиши на прекия път.
    /// </summary>
    public ModifierKeys ModifierKeys
    {
      get
      {
        if (!modifierKeys.HasValue)
        {
          modifierKeys = this.shortcutData.ModifierKeys;
        }

        return modifierKeys.Value;
      }
      set
      {
        if (modifierKeys == value) return;

        modifierKeys = value;
        this.OnPropertyChanged("ModifierKeys", true);
        this.OnPropertyChanged("KeysText");
      }
    }

    /// <summary>
    /// Свойство за достъп до текста, който ще бъде представа клавишната комбинация на прекия път.
    /// </summary>
    public string KeysText
    {
      get
      {
        StringBuilder sb = new StringBuilder();

        // With no modifiers only the key name is shown; otherwise the form is modifier name, " +
        // ", then key name.
        if (this.ModifierKeys != ModifierKeys.None)
        {
          sb.AppendFormat("{0} + ", KeyNames.Instance.GetModifierKeyName(this.ModifierKeys));
        }

        sb.Append(KeyNames.Instance.GetKeyName(this.Key));

        return sb.ToString();
      }
    }

    /// <summary>
    /// Свойство, сочещо дали този пряк път е достъпен за редактиране.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return this.shortcutData.IsReadOnly;
      }
    }

    /// <summary>
    /// Свойство, съобщаващо за типа на прекия път.
    /// </summary>
    public ShortcutType ShortcutType
    {
      get
      {
        return this.shortcutData.ShortcutType;
      }
    }

    /// <summary>
    /// Метод за запис на промените.
    /// </summary>
    public void SaveChanges()
    {
      // Nothing is written unless an edit set IsChanged; Key and ModifierKeys fall back to the
      // stored values when they were never edited.
      if (!this.IsChanged) return;

      this.ShortcutData.Key = this.Key;
      this.ShortcutData.ModifierKeys = this.ModifierKeys;
    }
  }
}

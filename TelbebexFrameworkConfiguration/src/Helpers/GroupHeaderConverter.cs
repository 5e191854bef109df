/*
 * Turns a shortcut type into a translated group header by building a resource key from its text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telbebex.Core.Infrastructure;

namespace Telbebex.Framework.Configuration.Helpers
{
    /// <summary>
    /// Converts a shortcut type to the translated header of its group.
    /// </summary>
    public class GroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Concatenation uses the enum's name, so Plugins gives the key
            // "strShortcutTypePlugins".
            return Translator.GetString("strShortcutType" + value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new NotSupportedException();
        }
    }
}

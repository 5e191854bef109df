using System.Collections.Generic;
using Telbebex.Core.Validation;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// A page of the settings window.
    /// </summary>
    public interface ISettingsPage
    {
        /// <summary>
        /// Gets the order of the page among the settings pages.
        /// </summary>
        int PageOrder { get; }

        bool IsChanged { get; }

        object View { get; set; }

        /// <summary>
        /// Saves the changes of the page.
        /// </summary>
        /// <returns>True on success.</returns>
        bool ApplyChanges();

        /// <summary>
        /// Drops the changes of the page.
        /// </summary>
        void CancelChanges();

        List<ValidationResult> Validate();
    }
}

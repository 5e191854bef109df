using System.Collections.Generic;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Creates the settings pages other than the database page.
    /// </summary>
    public interface ISettingsPageFactory
    {
        IEnumerable<ISettingsPage> GetSettingsPages();
    }
}

using System.Collections.Generic;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Framework.Configuration.Services
{
    /// <summary>
    /// Creates the settings pages beside the database page: the basic settings (the culture).
    /// </summary>
    public class SettingsPageFactory : ISettingsPageFactory
    {
        private readonly IUnityContainer container;

        public SettingsPageFactory(IUnityContainer container)
        {
            this.container = container;
        }

        public IEnumerable<ISettingsPage> GetSettingsPages()
        {
            yield return new BasicSettingsViewModelBase(this.container);
        }
    }
}

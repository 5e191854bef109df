/*
 * Hands out one PermissionsManager per service instance, created on the first request. The manager
 * is kept current by refreshing it whenever user roles or the active company change.
 */
using Telbebex.Core.Events;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Prism.Events;
using Unity;
using System.Diagnostics.CodeAnalysis;

namespace Telbebex.Core.Services
{
    public class PermissionsService : IPermissionsService, IObfuscatable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionsService"/> class.
        /// </summary>
        public PermissionsService(IUnityContainer container)
        {
            this.container = container;
        }

        #region Propeties

        /// <summary>
        /// <see cref="IPermissionsService.GetPermissionsManager"/>
        /// </summary>
        public IPermissionsManager GetPermissionsManager()
        {
            // Creation and event subscription happen together, so the two subscriptions are made
            // once per service instance; later calls return the same manager.
            if (this.permissionsManager == null)
            {
                this.permissionsManager = new PermissionsManager(this.container);
                IEventAggregator eventAggregator = this.container.Resolve<IEventAggregator>();
                // Both events go to the same handler, which re-runs the manager's
                // database-dependent initialization.
                eventAggregator.GetEvent<UserRolesChangedEvent>().Subscribe(PermissionsManagerDataChanged);
                eventAggregator.GetEvent<ActiveCompanyChangedEvent>().Subscribe(PermissionsManagerDataChanged);
            }

            return this.permissionsManager;
        }

        /// <summary>
        /// Refreshes data permissions manager data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void PermissionsManagerDataChanged(object sender)
        {
            if (this.permissionsManager != null)
            {
                // Refresh re-resolves the users services only when the database context is
                // initialized; otherwise the manager keeps its current state.
                this.permissionsManager.Refresh();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The container
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// The permissions manager
        /// </summary>
        private PermissionsManager permissionsManager;

        #endregion
    }
}

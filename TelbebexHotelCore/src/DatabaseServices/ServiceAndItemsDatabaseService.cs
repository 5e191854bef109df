using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The services and items the hotel sells; the lists leave out deleted ones.
    /// </summary>
    public class ServiceAndItemsDatabaseService : DatabaseServiceBase, IServiceAndItemsDatabaseService
    {
        public ServiceAndItemsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        private IQueryable<ServiceAndItem> ServiceAndItems
        {
            get { return this.Context.Set<ServiceAndItem>().Where(s => !s.IsDeleted); }
        }

        /// <summary>
        /// Gets the services and items whose type belongs to the group.
        /// </summary>
        public async Task<IEnumerable<IServiceAndItem>> GetAllByGroupType(ServiceAndItemGroupTypes groupType)
        {
            return await this.ServiceAndItems.Where(s => s.EnumServicesAndItemsType != null && s.EnumServicesAndItemsType.Type == groupType).ToListAsync();
        }

        public async Task<IEnumerable<IServiceAndItem>> GetAllByServiceAndItemsType(ServiceAndItemsType type)
        {
            return await this.ServiceAndItems.Where(s => s.Identifier == type).ToListAsync();
        }

        /// <summary>
        /// Gets the service or item of the id, or null.
        /// </summary>
        public async Task<IServiceAndItem> GetByIdAsync(int serviceAndItemId)
        {
            return await this.Context.Set<ServiceAndItem>().FirstOrDefaultAsync(s => s.ServiceAndItemId == serviceAndItemId);
        }

        public async Task<IEnumerable<IServiceAndItem>> GetAllAsync(CancellationToken cancellationToken)
        {
            return await this.ServiceAndItems.ToListAsync(cancellationToken);
        }
    }
}

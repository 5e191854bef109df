using System;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.DataContext;
using Telbebex.Hotel.Core.DataContext;
using Unity;
using Unity.Resolution;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Common part of the database services: the data context and saving.
    /// </summary>
    public abstract class DatabaseServiceBase : IDataModelService
    {
        private IDataContext context;

        protected DatabaseServiceBase(IUnityContainer container, IDataContext dataContext)
        {
            this.Container = container;
            this.context = dataContext;
        }

        protected IUnityContainer Container { get; }

        /// <summary>
        /// Gets the data context with its sets.
        /// </summary>
        protected IDataContext Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// <see cref="IDataModelService.DataContext"/>
        /// </summary>
        public IApplicationDataContext DataContext
        {
            get { return this.context; }
            set
            {
                // Only a context with entity sets can serve these services.
                this.context = value as IDataContext ?? throw new ArgumentException("The data context has no entity sets.", nameof(value));
            }
        }

        public void SaveChanges()
        {
            this.context.SaveChanges();
        }

        public Task<int> SaveChangesAsync()
        {
            return this.context.SaveChangesAsync();
        }

        /// <summary>
        /// Resolves the service with this service's data context, so entities of one can be given to
        /// the other. The service must not be registered as a single instance.
        /// </summary>
        public TService CreateService<TService>()
            where TService : class, IDataModelService
        {
            return this.Container.Resolve<TService>(new DependencyOverride<IDataContext>(this.context));
        }

        public Task DetachUnchangedEntitiesAsync()
        {
            throw new NotSupportedException();
        }

        public Task DetachSelectedUnchangedEntitiesAsync()
        {
            throw new NotSupportedException();
        }
    }
}

namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.DataContext;
  using System.Threading.Tasks;

  /// <summary>
  /// Service that works with data models.
  /// </summary>
  public interface IDataModelService
    {
        /// <summary>
        /// Gets or sets the application data context.
        /// </summary>
        /// <value>
        /// <see cref="IApplicationDataContext"/>
        /// </value>
        IApplicationDataContext DataContext
        {
            // The context is settable, so a service can be pointed at another data context.
            // Entities read earlier stay tied to the old one, which is why the GetContext… methods
            // exist to map an entity into the current context.
            get; set;
        }

        /// <summary>
        /// Saves changes in data model.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Saves changes in data model asynchronously.
        /// </summary>
        /// <returns>The number of affected objects.</returns>
        Task<int> SaveChangesAsync();

        /// <summary>
        /// Creates the context service.
        /// </summary>
        /// <typeparam name="TService">Service type</typeparam>
        /// <returns>Context service.</returns>
        TService CreateService<TService>()
            where TService : class, IDataModelService;

        /// <summary>
        /// Detaches unchanged entities from database asynchronously.
        /// </summary>
        /// <returns>Task of detaching unchanged entities.</returns>
        Task DetachUnchangedEntitiesAsync();

        /// <summary>
        /// Detaches selected unchanged entities from database asynchronously.
        /// </summary>
        /// <returns>Task of detaching selected unchanged entities.</returns>
        Task DetachSelectedUnchangedEntitiesAsync();
    }
}

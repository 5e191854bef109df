using System.Data.Entity;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DataContext;

namespace Telbebex.Hotel.Core.DataContext
{
    /// <summary>
    /// The data context the database services work against: entity sets and saving. The product's
    /// one is <see cref="ApplicationDataContext"/> over SQL Server.
    /// </summary>
    public interface IDataContext : IApplicationDataContext
    {
        /// <summary>
        /// Gets the set of the entities of the given type.
        /// </summary>
        IDbSet<TEntity> Set<TEntity>() where TEntity : class;

        /// <summary>
        /// Saves the changes made in the context.
        /// </summary>
        /// <returns>The number of entities written.</returns>
        int SaveChanges();

        /// <summary>
        /// Saves the changes made in the context asynchronously.
        /// </summary>
        /// <returns>The number of entities written.</returns>
        Task<int> SaveChangesAsync();

        /// <summary>
        /// Reports whether the database behind the context can be reached. Never throws.
        /// </summary>
        bool Exists();
    }
}

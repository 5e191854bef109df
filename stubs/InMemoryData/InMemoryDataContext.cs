// Stand-in for the SQL Server database behind ApplicationDataContext (Entity Framework 6): the
// entity sets live in memory and start empty.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.DataContext;

namespace Telbebex.Stubs.InMemoryData
{
    /// <summary>
    /// An in-memory data context. Like a database, a set's queries see what was saved; its Local
    /// and Find see what was added too. An entity put in carries both its foreign keys and its
    /// navigation properties; a save, as EF's fix-up does, points an entity held in a collection
    /// navigation back to its holder when its one reference of the holder's type is empty.
    /// </summary>
    public class InMemoryDataContext : IDataContext
    {
        private readonly Dictionary<Type, IInMemoryDbSet> sets = new Dictionary<Type, IInMemoryDbSet>();
        private static readonly ConcurrentDictionary<Type, (PropertyInfo Collection, PropertyInfo Inverse)[]> InverseNavigations =
            new ConcurrentDictionary<Type, (PropertyInfo Collection, PropertyInfo Inverse)[]>();

        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public IDbSet<TEntity> Set<TEntity>() where TEntity : class
        {
            lock (this.sets)
            {
                if (!this.sets.TryGetValue(typeof(TEntity), out IInMemoryDbSet set))
                {
                    set = new InMemoryDbSet<TEntity>(this);
                    this.sets.Add(typeof(TEntity), set);
                }

                return (IDbSet<TEntity>)set;
            }
        }

        /// <summary>
        /// Gets the set of the given entity type.
        /// </summary>
        internal IInMemoryDbSet SetOf(Type entityType)
        {
            var set = typeof(InMemoryDataContext).GetMethod(nameof(this.Set)).MakeGenericMethod(entityType).Invoke(this, null);
            return (IInMemoryDbSet)set;
        }

        /// <summary>
        /// Gets the saved entities of the sets of the classes derived from the given one, and of its
        /// own set when asked.
        /// </summary>
        internal IEnumerable<object> StoredOfDerived(Type entityType, bool withOwn = false)
        {
            lock (this.sets)
            {
                return this.sets.Where(s => (withOwn || s.Key != entityType) && entityType.IsAssignableFrom(s.Key))
                    .SelectMany(s => s.Value.Stored).ToList();
            }
        }

        public int SaveChanges()
        {
            lock (this.sets)
            {
                int changes = this.sets.Values.Sum(s => s.Commit());
                foreach (object holder in this.sets.Values.SelectMany(s => s.Stored).ToList())
                {
                    FixUpInverseReferences(holder);
                }

                return changes;
            }
        }

        private static void FixUpInverseReferences(object holder)
        {
            foreach ((PropertyInfo collection, PropertyInfo inverse) in InverseNavigations.GetOrAdd(holder.GetType(), FindInverseNavigations))
            {
                if (collection.GetValue(holder) is IEnumerable elements)
                {
                    foreach (object element in elements.Cast<object>().Where(e => inverse.GetValue(e) == null))
                    {
                        inverse.SetValue(element, holder);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs each collection navigation of the type with the one reference of its elements that
        /// can point back to the type; a collection with none or several is left out.
        /// </summary>
        private static (PropertyInfo Collection, PropertyInfo Inverse)[] FindInverseNavigations(Type holderType)
        {
            return holderType.GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>))
                .Select(collection => (collection, inverse: collection.PropertyType.GetGenericArguments()[0].GetProperties()
                    .Where(p => p.CanWrite && p.PropertyType != typeof(object) && p.PropertyType.IsAssignableFrom(holderType)).ToArray()))
                .Where(pair => pair.inverse.Length == 1)
                .Select(pair => (pair.collection, pair.inverse[0]))
                .ToArray();
        }

        public Task<int> SaveChangesAsync()
        {
            return Task.FromResult(this.SaveChanges());
        }

        /// <summary>
        /// The memory is always there.
        /// </summary>
        public bool Exists()
        {
            return true;
        }

        public Task WaitAsync()
        {
            return this.semaphore.WaitAsync();
        }

        public int Release()
        {
            return this.semaphore.Release();
        }
    }
}

// Stand-in for the SQL Server database behind ApplicationDataContext (Entity Framework 6): the
// entity sets live in memory and start empty.
using System;
using System.Collections;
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
            Type holderType = holder.GetType();
            foreach (PropertyInfo collection in holderType.GetProperties().Where(p => p.GetIndexParameters().Length == 0
                && p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>)))
            {
                PropertyInfo[] inverse = collection.PropertyType.GetGenericArguments()[0].GetProperties()
                    .Where(p => p.CanWrite && p.PropertyType != typeof(object) && p.PropertyType.IsAssignableFrom(holderType)).ToArray();
                if (inverse.Length == 1 && collection.GetValue(holder) is IEnumerable elements)
                {
                    foreach (object element in elements.Cast<object>().Where(e => inverse[0].GetValue(e) == null))
                    {
                        inverse[0].SetValue(element, holder);
                    }
                }
            }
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

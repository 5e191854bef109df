// Stand-in for Entity Framework 6's DbSet<TEntity> over a SQL Server table: it holds the entities
// in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Telbebex.Stubs.InMemoryData
{
    /// <summary>
    /// The part of a set its context saves.
    /// </summary>
    internal interface IInMemoryDbSet
    {
        /// <summary>
        /// Writes the added and removed entities to the stored ones.
        /// </summary>
        /// <returns>The number of entities added, removed or changed since the last save.</returns>
        int Commit();

        /// <summary>
        /// Gets the saved entities of the set.
        /// </summary>
        IEnumerable<object> Stored { get; }

        /// <summary>
        /// Adds an entity of the set's type.
        /// </summary>
        void AddEntity(object entity);
    }

    /// <summary>
    /// An in-memory entity set. Queries see the stored (saved) entities; Local and Find also see
    /// the added ones and not the removed ones. As with EF's sets over a class hierarchy, an entity
    /// of a derived class is kept in that class's set, queries of a base class's set see it too, and
    /// the hierarchy shares one run of keys.
    /// </summary>
    public class InMemoryDbSet<TEntity> : IDbSet<TEntity>, IDbAsyncEnumerable<TEntity>, IInMemoryDbSet
        where TEntity : class
    {
        private static readonly PropertyInfo KeyProperty = FindKeyProperty();
        private static readonly PropertyInfo[] ScalarProperties = typeof(TEntity)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                && IsScalar(p.PropertyType) && !p.IsDefined(typeof(NotMappedAttribute)))
            .ToArray();

        private readonly List<TEntity> stored = new List<TEntity>();
        private readonly List<TEntity> added = new List<TEntity>();
        private readonly List<TEntity> removed = new List<TEntity>();
        private readonly ConditionalWeakTable<TEntity, object[]> snapshots = new ConditionalWeakTable<TEntity, object[]>();
        private readonly ObservableCollection<TEntity> local = new ObservableCollection<TEntity>();
        private readonly InMemoryAsyncQuery<TEntity> query;
        private readonly InMemoryDataContext context;

        internal InMemoryDbSet(InMemoryDataContext context)
        {
            this.context = context;
            this.query = new InMemoryAsyncQuery<TEntity>(this.Rows());
        }

        public ObservableCollection<TEntity> Local => this.local;

        public Expression Expression => ((IQueryable)this.query).Expression;

        public Type ElementType => typeof(TEntity);

        public IQueryProvider Provider => ((IQueryable)this.query).Provider;

        public TEntity Add(TEntity entity)
        {
            if (entity.GetType() != typeof(TEntity))
            {
                this.context.SetOf(entity.GetType()).AddEntity(entity);
            }
            else if (Contains(this.removed, entity))
            {
                this.removed.Remove(entity);
                this.local.Add(entity);
            }
            else if (!Contains(this.stored, entity) && !Contains(this.added, entity))
            {
                this.added.Add(entity);
                this.local.Add(entity);
            }

            return entity;
        }

        public TEntity Remove(TEntity entity)
        {
            if (Contains(this.added, entity))
            {
                this.added.Remove(entity);
            }
            else if (Contains(this.stored, entity))
            {
                if (!Contains(this.removed, entity))
                {
                    this.removed.Add(entity);
                }
            }
            else
            {
                throw new InvalidOperationException("The entity cannot be removed: it is not in the set.");
            }

            this.local.Remove(entity);
            return entity;
        }

        /// <summary>
        /// Takes the entity as one already in the database.
        /// </summary>
        public TEntity Attach(TEntity entity)
        {
            if (!Contains(this.stored, entity))
            {
                this.stored.Add(entity);
                this.snapshots.Remove(entity);
                this.snapshots.Add(entity, TakeSnapshot(entity));
                this.local.Add(entity);
            }

            return entity;
        }

        public TEntity Create()
        {
            return Activator.CreateInstance<TEntity>();
        }

        public TDerivedEntity Create<TDerivedEntity>() where TDerivedEntity : class, TEntity
        {
            return Activator.CreateInstance<TDerivedEntity>();
        }

        /// <summary>
        /// Finds the entity by its key: the [Key] property, else <c>&lt;TypeName&gt;Id</c> or <c>Id</c>.
        /// </summary>
        public TEntity Find(params object[] keyValues)
        {
            if (KeyProperty == null || keyValues == null || keyValues.Length != 1)
            {
                throw new InvalidOperationException("Find takes the one key of " + typeof(TEntity).Name + ".");
            }

            return this.local.FirstOrDefault(e => Equals(KeyProperty.GetValue(e), keyValues[0]));
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return ((IEnumerable<TEntity>)this.query).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IDbAsyncEnumerator<TEntity> GetAsyncEnumerator()
        {
            return this.query.GetAsyncEnumerator();
        }

        IDbAsyncEnumerator IDbAsyncEnumerable.GetAsyncEnumerator()
        {
            return this.GetAsyncEnumerator();
        }

        IEnumerable<object> IInMemoryDbSet.Stored => this.stored;

        void IInMemoryDbSet.AddEntity(object entity)
        {
            this.Add((TEntity)entity);
        }

        int IInMemoryDbSet.Commit()
        {
            int changes = this.added.Count + this.removed.Count
                + this.stored.Count(e => !Contains(this.removed, e) && this.IsModified(e));

            foreach (TEntity entity in this.removed)
            {
                this.stored.Remove(entity);
            }

            foreach (TEntity entity in this.added)
            {
                this.AssignKey(entity);
                this.stored.Add(entity);
            }

            this.added.Clear();
            this.removed.Clear();
            foreach (TEntity entity in this.stored)
            {
                this.snapshots.Remove(entity);
                this.snapshots.Add(entity, TakeSnapshot(entity));
            }

            return changes;
        }

        /// <summary>
        /// Yields the stored entities as they are when the enumeration starts, so a save during a
        /// query does not break it.
        /// </summary>
        private IEnumerable<TEntity> Rows()
        {
            foreach (TEntity entity in this.stored.ToArray())
            {
                yield return entity;
            }

            foreach (TEntity entity in this.context.StoredOfDerived(typeof(TEntity)))
            {
                yield return entity;
            }
        }

        private bool IsModified(TEntity entity)
        {
            return !this.snapshots.TryGetValue(entity, out object[] snapshot)
                || !snapshot.SequenceEqual(TakeSnapshot(entity));
        }

        private static bool Contains(List<TEntity> entities, TEntity entity)
        {
            return entities.Any(e => ReferenceEquals(e, entity));
        }

        /// <summary>
        /// Gives an added entity whose int key is 0 the next key, as an identity column does.
        /// </summary>
        private void AssignKey(TEntity entity)
        {
            if (KeyProperty?.PropertyType == typeof(int) && (int)KeyProperty.GetValue(entity) == 0)
            {
                // The class that declares the key heads the hierarchy whose sets share the keys.
                IEnumerable<object> hierarchy = this.context.StoredOfDerived(KeyProperty.DeclaringType, true);
                KeyProperty.SetValue(entity, hierarchy.Select(e => (int)KeyProperty.GetValue(e)).DefaultIfEmpty(0).Max() + 1);
            }
        }

        private static object[] TakeSnapshot(TEntity entity)
        {
            return ScalarProperties.Select(p => p.GetValue(entity)).ToArray();
        }

        private static PropertyInfo FindKeyProperty()
        {
            PropertyInfo[] properties = typeof(TEntity).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return properties.FirstOrDefault(p => p.IsDefined(typeof(KeyAttribute)))
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, typeof(TEntity).Name + "Id", StringComparison.OrdinalIgnoreCase))
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }
    }
}

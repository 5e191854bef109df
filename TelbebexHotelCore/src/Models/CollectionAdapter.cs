namespace Telbebex.Hotel.Core.Models
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A view of an entity's concrete collection under the interface type its model interface
    /// names; every change goes to the concrete collection.
    /// </summary>
    /// <typeparam name="TInterface">The element type the interface names.</typeparam>
    /// <typeparam name="TEntity">The entity type the collection holds.</typeparam>
    public class CollectionAdapter<TInterface, TEntity> : ICollection<TInterface>
        where TEntity : class, TInterface
    {
        private readonly ICollection<TEntity> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionAdapter{TInterface, TEntity}"/> class.
        /// </summary>
        /// <param name="items">The entity's concrete collection.</param>
        public CollectionAdapter(ICollection<TEntity> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.items.IsReadOnly; }
        }

        /// <summary>
        /// Gets the view of the collection, or null when there is none.
        /// </summary>
        public static ICollection<TInterface> Of(ICollection<TEntity> items)
        {
            return items == null ? null : new CollectionAdapter<TInterface, TEntity>(items);
        }

        /// <summary>
        /// Gets the concrete collection that holds the given items: the one behind a view, else a
        /// new list of them. An item of another implementation type is left out.
        /// </summary>
        public static ICollection<TEntity> From(ICollection<TInterface> items)
        {
            var adapter = items as CollectionAdapter<TInterface, TEntity>;
            if (adapter != null)
            {
                return adapter.items;
            }

            return items == null ? null : items.OfType<TEntity>().ToList();
        }

        /// <summary>
        /// Adds the item; it must be of the entity type.
        /// </summary>
        public void Add(TInterface item)
        {
            this.items.Add((TEntity)item);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public bool Contains(TInterface item)
        {
            return this.items.Contains(item as TEntity);
        }

        public void CopyTo(TInterface[] array, int arrayIndex)
        {
            foreach (TEntity item in this.items)
            {
                array[arrayIndex++] = item;
            }
        }

        public bool Remove(TInterface item)
        {
            return this.items.Remove(item as TEntity);
        }

        public IEnumerator<TInterface> GetEnumerator()
        {
            return this.items.Cast<TInterface>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

/*
 * Maps keys to types: Add<V> registers V, a T with a parameterless constructor, under a key;
 * Create builds a fresh V on each call or throws ArgumentException for an unknown key; Contains
 * tests a key. Adding a key twice throws from the dictionary.
 */
using System;
using System.Collections.Generic;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
    public class BaseFactory<K, T>
        where K : IComparable
    {
        private Dictionary<K, IFactoryElement> elements = new Dictionary<K, IFactoryElement>();

        public void Add<V>(K key)
            where V : T, new()
        {
            elements.Add(key, new FactoryElement<V>() as IFactoryElement);
        }

        public T Create(K key)
        {
            if (elements.ContainsKey(key))
            {
                return (T)elements[key].New();
            }

            throw new ArgumentException("Element is not found!");
        }

        public bool Contains(K key)
        {
            return elements.ContainsKey(key);
        }
    }
}

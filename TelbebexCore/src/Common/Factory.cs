/*
 * Maps each key to a concrete subtype of TObject and builds a new instance of it on every Create;
 * the private nested element type fixes the subtype when Add is called. Adding a key twice throws
 * from the dictionary, and Create throws ArgumentException for an unknown key.
 */
namespace Telbebex.Core.Common
{
    using System;
    using System.Collections.Generic;

    public class Factory<TKey, TObject>
        where TKey : IComparable
    {
        private Dictionary<TKey, IFactoryElement> elements = new Dictionary<TKey, IFactoryElement>();

        public void Add<TInheritedObject>(TKey key)
            where TInheritedObject : TObject, new()
        {
            elements.Add(key, new FactoryElement<TInheritedObject>() as IFactoryElement);
        }

        public TObject Create(TKey key)
        {
            if (elements.ContainsKey(key))
            {
                return (TObject)elements[key].New();
            }

            throw new ArgumentException("Key is missing!");
        }

        private class FactoryElement<T> : IFactoryElement
            where T : new()
        {
            public object New()
            {
                return new T();
            }
        }

        private interface IFactoryElement
        {
            object New();
        }
    }
}

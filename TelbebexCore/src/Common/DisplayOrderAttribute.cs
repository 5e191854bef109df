/*
 * Field attribute that carries one integer, fixed at construction and read back through the
 * read-only Value property.
 */
using System;

namespace Telbebex.Core.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayOrderAttribute : Attribute
    {
        private readonly int value;

        public int Value
        {
            get { return this.value; }
        }

        public DisplayOrderAttribute(int value)
        {
            this.value = value;
        }
    }
}

using System;

namespace Telbebex.Core.Common
{
    /// <summary>
    /// Field-only. Value stays null when the parameterless constructor is used; ResourceKey is null
    /// unless given as a named argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayStringAttribute : Attribute
    {
        private string v;

        private string resourceKey;

        public DisplayStringAttribute()
        {
        }

        public DisplayStringAttribute(string value)
        {
            this.v = value;
        }

        /// <summary>
        /// Gets the value of the defined attribute.
        /// </summary>
        public string Value
        {
            get { return this.v; }
        }

        /// <summary>
        /// Gets or sets the resource key.
        /// </summary>
        /// <value>
        /// The resource key.
        /// </value>
        public string ResourceKey
        {
            get { return this.resourceKey; }
            set { this.resourceKey = value; }
        }
    }
}

namespace Telbebex.Framework.Configuration.Common
{
    /// <summary>
    /// One local setting, kept in the XML configuration file.
    /// </summary>
    public class LocalConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalConfiguration"/> class (for the XML serializer).
        /// </summary>
        public LocalConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalConfiguration"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public LocalConfiguration(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalConfiguration"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public LocalConfiguration(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }
    }
}

using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Class for sharing selected elements with the local desktop app
    /// </summary>
    public class EnumSyncModel
    {
        /// <summary>
        /// Gets or sets the name of the enum for creation on the client
        /// </summary>
        public string EnumName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the enum has the Flags attribute
        /// </summary>
        public bool IsFlag { get; set; }

        /// <summary>
        /// Gets or sets the collection of enum members to be added
        /// </summary>
        public IEnumerable<EnumItemModel> Elements { get; set; }
    }
}

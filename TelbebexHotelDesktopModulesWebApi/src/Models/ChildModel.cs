using Telbebex.Hotel.Core.Interfaces;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Data transfer object for child models
    /// </summary>
    public class ChildModel : IChildModel
    {
        /// <summary>
        /// Get or set the database entry identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Get or set the name of the child
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set the age of the child
        /// </summary>
        public int Age { get; set; }
    }
}

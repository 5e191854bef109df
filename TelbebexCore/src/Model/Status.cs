using Telbebex.Core.Interfaces.Model;
using System.ComponentModel.DataAnnotations;

namespace Telbebex.Core.Model
{
    /// <summary>
    /// <see cref="IStatus"/>
    /// </summary>
    public class Status : IStatus
    {
        /// <summary>
        /// <see cref="IStatus.StatusId"/>
        /// </summary>
        [Key]
        public int StatusId { get; set; }

        /// <summary>
        /// <see cref="IStatus.Identifier"/>
        /// </summary>
        public int Identifier { get; set; }

        /// <summary>
        /// <see cref="IStatus.Name"/>
        /// </summary>
        public string Name { get; set; }
    }
}

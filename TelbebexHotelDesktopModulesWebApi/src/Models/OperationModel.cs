using Telbebex.Hotel.Core.Common;
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represent an operation model and their data.
    /// </summary>
    public class OperationModel
    {
        /// <summary>
        /// Gets or sets the id of the operation.
        /// </summary>
        public int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the operation state type identifier.
        /// </summary>
        public OperationStateType State { get; set; }

        /// <summary>
        /// Gets or sets the from date of the operation.
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the to date of the operation.
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the room identifier.
        /// </summary>
        public int RoomId { get; set; }

        /// <summary>
        /// Gets or sets the number of the room.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the name of the operation's titular.
        /// </summary>
        public string TitularName { get; set; }

        /// <summary>
        /// Gets or sets the guests of the operation.
        /// </summary>
        public IEnumerable<OperationGuestModel> Guests { get; set; }
    }
}

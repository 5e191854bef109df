namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A group of operations booked together.
    /// </summary>
    public interface IOperationGroup
    {
        int OperationGroupId { get; set; }

        /// <summary>
        /// Gets or sets the account of the group, which carries the group's advances.
        /// </summary>
        IOperationAccount OperationAccount { get; set; }
    }
}

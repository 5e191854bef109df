namespace Telbebex.Hotel.Core.Models
{
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An operation that blocks a room for a period.
    /// </summary>
    [DataContract]
    public class BlockingOperation : Operation, IBlockingOperation
    {
    }
}

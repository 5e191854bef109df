namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An attribute a price list discount can depend on.
    /// </summary>
    public interface IAttribute
    {
        int AttributeId { get; set; }
    }
}

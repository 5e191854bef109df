namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A price of a service or item.
    /// </summary>
    public interface IServiceAndItemPrice
    {
        decimal PriceValue { get; set; }
    }
}

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The price of a service or item in a price list period.
    /// </summary>
    public interface IPricelistDetail
    {
        IServiceAndItem ServiceAndItem { get; set; }

        decimal Value { get; set; }
    }
}

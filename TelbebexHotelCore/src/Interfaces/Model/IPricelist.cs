namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A price list.
    /// </summary>
    public interface IPricelist
    {
    }
}

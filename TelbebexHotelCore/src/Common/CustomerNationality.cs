namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Whether a customer comes from the hotel's own country.
    /// </summary>
    public enum CustomerNationality
    {
        Domestic = 0,

        Foreign = 1
    }
}

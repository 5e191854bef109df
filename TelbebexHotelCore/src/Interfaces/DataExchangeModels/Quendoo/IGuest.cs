namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// A guest of a booked room.
    /// </summary>
    public interface IGuest
    {
        string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the guest is an adult; null counts as adult.
        /// </summary>
        bool? IsAdult { get; set; }

        int? Age { get; set; }
    }
}

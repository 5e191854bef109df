namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A location of the hotel (a building or a site) that rooms, premises and pricelists belong to.
    /// </summary>
    public interface ILocation
    {
        int LocationId { get; set; }

        int MainObjectId { get; set; }

        string Name { get; set; }

        bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the key of the location's property on Quendoo.
        /// </summary>
        string ApiKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the location is fed from HotelRunner.
        /// </summary>
        bool IsHRActive { get; set; }

        /// <summary>
        /// Gets or sets the id of the location's property on HotelRunner.
        /// </summary>
        string HRId { get; set; }

        /// <summary>
        /// Gets or sets the token of the location's property on HotelRunner.
        /// </summary>
        string Token { get; set; }
    }
}

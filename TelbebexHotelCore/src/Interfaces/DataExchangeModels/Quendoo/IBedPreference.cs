namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// The beds a client asked for in a booked room.
    /// </summary>
    public interface IBedPreference
    {
        string ExternalBedTypeId { get; set; }

        int? BedTypeId { get; set; }

        int Quantity { get; set; }
    }
}

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A default room type (single, double ...).
    /// </summary>
    public interface IRoomDefaultType
    {
        int Identifier { get; set; }

        string DefaultTypeName { get; set; }
    }
}

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The kind of bed a guest takes.
    /// </summary>
    public interface IAccomodationBedType
    {
    }
}

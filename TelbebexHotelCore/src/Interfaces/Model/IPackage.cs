namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A package of services sold with a stay.
    /// </summary>
    public interface IPackage
    {
    }
}

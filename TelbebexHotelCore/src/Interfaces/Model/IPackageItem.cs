namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A service or item a package holds.
    /// </summary>
    public interface IPackageItem
    {
        IServiceAndItem ServiceAndItem { get; set; }
    }
}

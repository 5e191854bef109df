namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Groups of services and items.
    /// </summary>
    public enum ServiceAndItemGroupTypes
    {
        /// <summary>
        /// The services (spa services and their categories among them).
        /// </summary>
        Services = 0
    }
}

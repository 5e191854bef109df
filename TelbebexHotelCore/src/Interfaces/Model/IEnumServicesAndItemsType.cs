using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A category of services and items, in a group.
    /// </summary>
    public interface IEnumServicesAndItemsType
    {
        int MainObjectId { get; set; }

        string EnumServicesAndItemsTypeName { get; set; }

        ServiceAndItemGroupTypes Type { get; set; }
    }
}

using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A package of services sold with a stay.
    /// </summary>
    public interface IPackage
    {
        int PackageId { get; set; }

        int? MainObjectId { get; set; }

        string Name { get; set; }

        ICollection<IPackageItem> Items { get; set; }

        bool IsDeleted { get; set; }
    }
}

/*
 * A named package of items, with an optional MainObjectId and an IsDeleted flag. Items starts as
 * an empty HashSet and is exposed to IPackage through CollectionAdapter.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A package of services and items.
    /// </summary>
    [DataContract]
    public class Package : IPackage
    {
        public Package()
        {
            // Collections start empty so callers can add to them before saving.
            this.Items = new HashSet<PackageItem>();
        }

        [DataMember]
        [Key]
        public int PackageId { get; set; }

        [DataMember]
        public int? MainObjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Items is a DataMember, so serializing a package sends all its items;
        /// PackageItem.PackageId is the back link.
        /// </summary>
        [DataMember]
        public virtual ICollection<PackageItem> Items { get; set; }

        ICollection<IPackageItem> IPackage.Items
        {
            get { return CollectionAdapter<IPackageItem, PackageItem>.Of(this.Items); }
            // The setter replaces Items with whatever From returns.
            set { this.Items = CollectionAdapter<IPackageItem, PackageItem>.From(value); }
        }

        [DataMember]
        public bool IsDeleted { get; set; }
    }
}

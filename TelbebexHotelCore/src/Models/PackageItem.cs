/*
 * Links one package to one service or item. PackageId is a non-nullable int with no navigation
 * property, while ServiceAndItem is optional and is sent only as its id.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A service or item of a package.
    /// </summary>
    [DataContract]
    public class PackageItem : IPackageItem
    {
        [DataMember]
        [Key]
        public int PackageItemId { get; set; }

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public int? ServiceAndItemId { get; set; }

        public virtual ServiceAndItem ServiceAndItem { get; set; }

        IServiceAndItem IPackageItem.ServiceAndItem
        {
            get { return this.ServiceAndItem; }
            set { this.ServiceAndItem = value as ServiceAndItem; }
        }
    }
}

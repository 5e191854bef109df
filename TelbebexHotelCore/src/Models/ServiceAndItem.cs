/*
 * Data-contract entity for a sellable service or item, linked by nullable keys to a room type
 * schema, a services-and-items type and a VAT group, and owning a collection of prices. Each
 * interface property wraps the concrete navigation, so a value of another implementation set
 * through the interface becomes null. CollectionAdapter converts the price collection between its
 * interface and concrete element types.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Models;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A service or item that is sold, with its prices and VAT group.
    /// </summary>
    [DataContract]
    public class ServiceAndItem : IServiceAndItem
    {
        public ServiceAndItem()
        {
            // Collections start empty so callers can add to them before saving.
            this.Prices = new HashSet<ServiceAndItemPrice>();
        }

        [DataMember]
        [Key]
        public int ServiceAndItemId { get; set; }

        /// <summary>
        /// This is the kind the pricing code sums by. ReserveItem counts once per night,
        /// Accommodation once per adult and Bed once per child. Reservations take the Accommodation
        /// and Bed items of the room's schema as the places adults and children occupy.
        /// </summary>
        [DataMember]
        public ServiceAndItemsType Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? RoomTypeSchemaId { get; set; }

        public virtual RoomTypeSchema RoomTypeSchema { get; set; }

        IRoomTypeSchema IServiceAndItem.RoomTypeSchema
        {
            get { return this.RoomTypeSchema; }
            set { this.RoomTypeSchema = value as RoomTypeSchema; }
        }

        [DataMember]
        public string NameInForeignLanguage { get; set; }

        [DataMember]
        public int? EnumServicesAndItemsTypeId { get; set; }

        public virtual EnumServicesAndItemsType EnumServicesAndItemsType { get; set; }

        IEnumServicesAndItemsType IServiceAndItem.EnumServicesAndItemsType
        {
            get { return this.EnumServicesAndItemsType; }
            set { this.EnumServicesAndItemsType = value as EnumServicesAndItemsType; }
        }

        /// <summary>
        /// Unlike the other navigation properties here, this collection is serialized with the
        /// entity.
        /// </summary>
        [DataMember]
        public virtual ICollection<ServiceAndItemPrice> Prices { get; set; }

        ICollection<IServiceAndItemPrice> IServiceAndItem.Prices
        {
            get { return CollectionAdapter<IServiceAndItemPrice, ServiceAndItemPrice>.Of(this.Prices); }
            set { this.Prices = CollectionAdapter<IServiceAndItemPrice, ServiceAndItemPrice>.From(value); }
        }

        [DataMember]
        public int? VatGroupId { get; set; }

        public virtual VatGroup VatGroup { get; set; }

        IVatGroup IServiceAndItem.VatGroup
        {
            get { return this.VatGroup; }
            set { this.VatGroup = value as VatGroup; }
        }

        [DataMember]
        public bool IsDeleted { get; set; }
    }
}

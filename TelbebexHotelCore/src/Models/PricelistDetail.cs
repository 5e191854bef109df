/*
 * One price: Value for an optional service or item within the period given by PricelistPeriodId, a
 * non-nullable int with no navigation property. Value is a decimal, so amounts keep exact cents.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The price of a service or item in a price list period.
    /// </summary>
    [DataContract]
    public class PricelistDetail : IPricelistDetail
    {
        [DataMember]
        [Key]
        public int PricelistDetailId { get; set; }

        [DataMember]
        public int PricelistPeriodId { get; set; }

        [DataMember]
        public int? ServiceAndItemId { get; set; }

        public virtual ServiceAndItem ServiceAndItem { get; set; }

        IServiceAndItem IPricelistDetail.ServiceAndItem
        {
            get { return this.ServiceAndItem; }
            set { this.ServiceAndItem = value as ServiceAndItem; }
        }

        [DataMember]
        public decimal Value { get; set; }
    }
}

namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// What an operation or an account line is made for: a room, premises or a service.
    /// </summary>
    [DataContract]
    public class OperationItem : IOperationItem
    {
        [DataMember]
        [Key]
        public int OperationItemId { get; set; }

        [DataMember]
        public int? ServiceAndItemId { get; set; }

        public virtual ServiceAndItem ServiceAndItem { get; set; }

        IServiceAndItem IOperationItem.ServiceAndItem
        {
            get { return this.ServiceAndItem; }
            set { this.ServiceAndItem = value as ServiceAndItem; }
        }
    }
}

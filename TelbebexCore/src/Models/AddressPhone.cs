/*
 * AddressPhone is one phone number owned by an Address, linked by AddressId and the Address
 * navigation property. The explicit interface property converts between IAddress and Address.
 */
using System.Runtime.Serialization;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Models
{
    public class AddressPhone : IAddressPhone
    {
        [DataMember]
        public int AddressPhoneId { get; set; }

        [DataMember]
        public int AddressId { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public virtual Address Address { get; set; }

        IAddress IAddressPhone.Address
        {
            get
            {
                return this.Address;
            }

            set
            {
                // A value of any other IAddress type becomes null here.
                this.Address = value as Address;
            }
        }
    }
}

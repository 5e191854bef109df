/*
 * An employee record holding a key, a number, a name and a description, each serialized by data
 * contract.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An employee who gives services (e.g. spa).
    /// </summary>
    [DataContract]
    public class Employee : IEmployee
    {
        [DataMember]
        [Key]
        public int EmployeeId { get; set; }

        /// <summary>
        /// Number is a string, so leading zeros or letters are kept as entered.
        /// </summary>
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}

namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// The mapping of a channel manager's meal plan (by name and property) to a local one.
    /// </summary>
    [DataContract]
    public class MealPlanMapping : IMealPlanMapping
    {
        [DataMember]
        [Key]
        public int MealPlanMappingId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PropertyId { get; set; }

        [DataMember]
        public int LocalId { get; set; }
    }
}

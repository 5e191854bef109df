/*
 * Key and value setting entity that can be tied to a user through the nullable UserId.
 */
namespace Telbebex.Core.Models
{
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract]
    public class Configuration : IModel.IConfigurationBase
    {
        IModel.IUser IModel.IConfigurationBase.User
        {
            get { return this.User; }
            // An IUser that is not the concrete User is stored as null because of the as cast.
            set { this.User = value as User; }
        }

        [DataMember]
        public int ConfigurationId { get; set; }
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public int? UserId { get; set; }

        [DataMember]
        public virtual User User { get; set; }
    }
}

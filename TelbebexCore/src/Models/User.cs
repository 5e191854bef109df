/*
 * User account entity that also takes part in auditing and activity logging. The stored Password
 * property holds encrypted text, while the IUser.Password view decrypts on read and encrypts on
 * write. The constructor creates the configuration and permission-link collections empty.
 * GetActivityType classifies the entity for logging from its id and status.
 */
namespace Telbebex.Core.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;
    using ICommon = Telbebex.Core.Interfaces.Common;
    using Telbebex.Core.Common;
    using System.ComponentModel.DataAnnotations;
    using Telbebex.Core.Cryptography;

    [DataContract]
    public class User : IModel.IUser, ICommon.IAuditableEntity, Helpers.Behaviours.ICloneable, ICommon.ILogableEntity
    {
        /// <summary>
        /// Changed only through SetIsRelationalPropChanged; nothing else in this class sets it.
        /// </summary>
        private bool isRelationalPropChanged;

        public User()
        {
            this.Configurations = new HashSet<Configuration>();
            this.UserRolePermissions = new HashSet<UserRolePermission>();
        }

        IModel.IUserRole IModel.IUser.UserRole
        {
            get { return this.UserRole; }
            set { this.UserRole = value as UserRole; }
        }

        IEnumerable<IModel.IUserRolePermission> IModel.IUser.UserRolePermissions
        {
            get { return this.UserRolePermissions; }
        }

        [DataMember]
        [Key]
        public int UserId { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Holds the encrypted form. Assigning here directly skips encryption, unlike the
        /// IUser.Password setter.
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        string IModel.IUser.Password
        {
            get
            {
                // Null or empty stored text yields an empty string without calling Decrypt.
                if (string.IsNullOrEmpty(this.Password))
                {
                    return string.Empty;
                }
                else
                {
                    return Cryptography.Decrypt(this.Password);
                }
            }
            set
            {
                // Null and empty input both store an empty string, so a cleared password reads
                // back as empty, not null.
                if (!string.IsNullOrEmpty(value))
                {
                    this.Password = Cryptography.Encrypt(value);
                }
                else
                {
                    this.Password = string.Empty;
                }
            }
        }
        [DataMember]
        public string PrivateId { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public int UserRoleId { get; set; }

        [DataMember]
        public virtual ICollection<Configuration> Configurations { get; set; }
        public virtual UserRole UserRole { get; set; }
        [DataMember]
        public virtual ICollection<UserRolePermission> UserRolePermissions { get; set; }
        [DataMember]
        public string Occupation { get; set; }
        public string Token { get; set; }
        public int StatusId { get; set; }

        public virtual Model.Status EntityStatus { get; set; }

        /// <summary>
        /// Auditing code reads and sets status through this property; a status of another type is
        /// stored as null.
        /// </summary>
        IModel.IStatus ICommon.IAuditableEntity.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Model.Status; }
        }

        public int MainObjectId { get; set; }

        public bool IsRelationalPropChanged
        {
            get { return this.isRelationalPropChanged; }
        }

        /// <summary>
        /// Always false for users.
        /// </summary>
        public bool IsContextObjectHasACopyInTheGraph
        {
            get
            {
                return false;
            }
        }

        public virtual object Clone()
        {
            return null;
        }

        /// <summary>
        /// Logged activity identifies the user by Name, not by id or Code.
        /// </summary>
        public string GetLogValue()
        {
            return this.Name;
        }

        public void SetIsRelationalPropChanged(bool value)
        {
            this.isRelationalPropChanged = value;
        }

        public ActivityTypeEnum GetActivityType()
        {
            // The default id 0 is taken as a new user, so it counts as an add even if its status
            // is Delete.
            if (this.UserId == 0)
                return ActivityTypeEnum.Add;
            // For a user with an id, a status whose Identifier equals the Delete code logs a
            // cancellation, and any other status logs an edit. EntityStatus has to be loaded here
            // because its Identifier is read.
            if (this.EntityStatus.Identifier == (int)StatusCodeId.Delete)
                return ActivityTypeEnum.Cancellation;
            return ActivityTypeEnum.Еdit;
        }
    }
}

/*
 * Data-contract entity linking a permission to a user role or a user, with a boolean Value.
 * IsReference keeps shared object references during serialization. The explicit interface members
 * expose the navigation properties as interfaces.
 */
using System.Runtime.Serialization;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Models
{
	/// <summary>
	/// Специфични права за ползотелската роля
	/// </summary>
	[DataContract(IsReference = true)]
	public class UserRolePermission : IUserRolePermission
	{
		#region DataContract

		[DataMember]
		public int UserRolePermissionId { get; set; }
		[DataMember]
		public int PermissionId { get; set; }
		/// <summary>
		/// Both owner keys are nullable, so a row may point to a role, a user, or neither.
		/// </summary>
		[DataMember]
		public int? UserRoleId { get; set; }
		[DataMember]
		public int? UserId { get; set; }
		[DataMember]
		public bool Value { get; set; }

		#endregion

		#region DataMemberRelated

		[DataMember]
		public virtual Permission Permission { get; set; }
		[DataMember]
		public virtual UserRole UserRole { get; set; }
		[DataMember]
		public virtual User User { get; set; }

		#endregion

		#region IUserRolePermission

		/// <summary>
		/// The setter casts with as, so assigning an IPermission that is not a Permission stores
		/// null. The same holds for UserRole and User.
		/// </summary>
		IPermission IUserRolePermission.Permission
		{
			get { return Permission; }
			set { Permission = value as Permission; }
		}

		IUserRole IUserRolePermission.UserRole
		{
			get { return UserRole; }
			set { UserRole = value as UserRole; }
		}
		IUser IUserRolePermission.User
		{
			get { return User; }
			set { User = value as User; }
		}

		#endregion
	}
}

namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// CompanyGroup entity class.
  /// </summary>
  /// <codegen path="CompanyGroup.ttinclude" ignorewarnings="8655,8670"/>
  public interface ICompanyGroup : IGroupBase
  {
	/// <summary>
	/// This is the entity key. IGroupBase.GroupBaseId is the generic id used by the group tree.
	/// </summary>
	int GroupId
	  {
		get;
		set;
	  }
  }
}

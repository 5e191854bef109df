namespace Telbebex.Core.Interfaces.Model
{
	/// <summary>
	/// PelneLia entity class.
	/// </summary>
	/// <codegen path="PelneLia.ttinclude" ignorewarnings="8655,8670"/>
	public interface IPelneLia : ICompany
	{
	/// <summary>
	/// SetPelneLiaLocation writes this value by company id.
	/// </summary>
	int LocationId
		{
			get;
			set;
		}
	}
}

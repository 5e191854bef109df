namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// BranchCardNumber entity class.
  /// </summary>
  /// <codegen path="BranchCardNumber.ttinclude" ignorewarnings="8655"/>
  public interface IBranchCardNumber
  {
  int BranchCardNumberId
    {
      get;
      set;
    }
  
  
    string CardNumber
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Each card number belongs to exactly one branch through this reference.
    /// </summary>
    IBranch Branch
    {
      get;
      set;
    }
  }
}

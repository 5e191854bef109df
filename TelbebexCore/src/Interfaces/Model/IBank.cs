namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// Banks entity class.
  /// </summary>
  /// <codegen path="Bank.ttinclude" ignorewarnings="8655"/>
  public interface IBank
  {
  int BankId
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Code is held as text, so leading zeros or letters are kept.
    /// </summary>
    string Code
    {
      get;
      set;
    }
  
  
    string Name
    {
      get;
      set;
    }
  }
}

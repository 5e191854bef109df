namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// CompanyCardNumber entity class.
  /// </summary>
  /// <codegen path="CompanyCardNumber.ttinclude" ignorewarnings="8655"/>
  public interface ICompanyCardNumber
  {
  int CompanyCardNumberId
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
    /// Each card number belongs to exactly one company through this reference.
    /// </summary>
    ICompany Company
    {
      get;
      set;
    }
  }
}

/*
 * A company branch with a code, name, contact, one address and a set of card numbers; ICompany
 * lists branches, and ICompaniesDatabaseService gets and sets the active one.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Branch entity class.
  /// </summary>
  /// <codegen path="Branch.ttinclude" ignorewarnings="8655"/>
  public interface IBranch
  {
  int BranchId
    {
      get;
      set;
    }
  
  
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
  
  
    string ContactName
    {
      get;
      set;
    }
  
  
    IAddress Address
    {
      set;
      get;
    }
  
  bool IsPrimary
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Nullable, so a branch may carry no value for this flag or for IsVisible; readers must handle
    /// null separately from false.
    /// </summary>
    System.Nullable<bool> IsFrequentlyUsed
    {
      get;
      set;
    }
  
  
    System.Nullable<bool> IsVisible
    {
      get;
      set;
    }
  
  
    string Description
    {
      get;
      set;
    }
  
  
    ICollection<IBranchCardNumber> CardNumbers
    {
      get;
    }
  }
}

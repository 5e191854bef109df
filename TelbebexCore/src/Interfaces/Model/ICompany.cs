/*
 * A company record with names in two languages, identifiers, contact data and owned collections of
 * addresses, bank accounts, branches, groups and card numbers. It extends IAuditableEntity and
 * ICloneable, and ICompaniesDatabaseService looks companies up by Name, by Bulstat or by both, and
 * checks those two values for duplicates.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using Telbebex.Core.Helpers;
  using Telbebex.Core.Helpers.Behaviours;
  using Telbebex.Core.Interfaces.Common;
  using System.Collections.Generic;

  /// <summary>
  /// Companies entity class.
  /// </summary>
  /// <codegen path="Company.ttinclude" ignorewarnings="8655"/>
  public interface ICompany : IAuditableEntity, ICloneable
  {
  int CompanyId
    {
      get;
      set;
    }
  
  
    string Name
    {
      get;
      set;
    }
  
  
    string NameInForeignLanguage
    {
      get;
      set;
    }
  
  
    CompanyTypeEnum CompanyType
    {
      get;
      set;
    }
  
  
    string ContactName
    {
      get;
      set;
    }
  
  
    string ContactNameInForeignLanguage
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Lookup key for GetCompanyByBulstat, GetCompanyByBulstatAndName and CheckForBulstatDuplicates
    /// in ICompaniesDatabaseService.
    /// </summary>
    string Bulstat
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Stored as a byte, so the value ranges from 0 to 255.
    /// </summary>
    byte Priority
    {
      get;
      set;
    }
  
  
    string VatNumber
    {
      get;
      set;
    }
  
  
    string Site
    {
      get;
      set;
    }
  
  
    System.Nullable<bool> IsVisible
    {
      get;
      set;
    }
  
  
    System.Nullable<bool> IsFrequentlyUsed
    {
      get;
      set;
    }
  
  
    string Description
    {
      get;
      set;
    }
  
    /// <summary>
    /// This and the following collections are get-only, so callers change membership in place
    /// instead of assigning a new collection.
    /// </summary>
    ICollection<IAddress> Addresses
    {
      get;
    }
  
    ICollection<IBankAccount> BankAccounts
    {
      get;
    }
  
    ICollection<IBranch> Branches
    {
      get;
    }
  
    ICollection<ICompanyGroup> Groups
    {
      get;
    }
  
    ICollection<ICompanyCardNumber> CardNumbers
    {
      get;
    }
  }
}

/*
 * Describes a postal address whose city, address text and country are each kept in a main and a
 * foreign-language form, with phones and emails held as child collections. ICompany keeps a
 * collection of addresses and IBranch holds one.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Address entity class.
  /// </summary>
  /// <codegen path="Address.ttinclude" ignorewarnings="8655"/>
  public interface IAddress
  {
  int AddressId
    {
      get;
      set;
    }
  
  
    string City
    {
      get;
      set;
    }
  
  
    string CityInForeignLanguage
    {
      get;
      set;
    }
  
  
    string AddressText
    {
      get;
      set;
    }
  
  
    string AddressTextInForeignLanguage
    {
      get;
      set;
    }
  
  
    string RegisteredAddress
    {
      get;
      set;
    }
  
  
    string PostalCode
    {
      get;
      set;
    }
  
  
    bool IsPrimary
    {
      get;
      set;
    }
  
  
    string Country
    {
      get;
      set;
    }
  
  
    string CountryInForeignLanguage
    {
      get;
      set;
    }
  
  
    int PurposeType
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Get-only, so callers add or remove phones in the returned collection and cannot replace it;
    /// each IAddressPhone points back through AddressId and Address.
    /// </summary>
    ICollection<IAddressPhone> AddressPhones
    {
      get;
    }
  
  
    ICollection<IAddressEmail> AddressEmails
    {
      get;
    }
  }
}

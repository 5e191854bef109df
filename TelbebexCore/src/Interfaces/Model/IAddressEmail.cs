/*
 * One email attached to an address, linked both by the AddressId key and by the Address reference
 * to the owning IAddress.
 */
namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// AddressEmail entity class.
  /// </summary>
  /// <codegen path="AddressEmail.ttinclude" ignorewarnings="8655"/>
  public interface IAddressEmail
  {
  int AddressEmailId
    {
      get;
      set;
    }
  
  
    int AddressId
    {
      get;
      set;
    }
  
  
    string Email
    {
      get;
      set;
    }
  
  
    IAddress Address
    {
      set;
      get;
    }
  }
}

/*
 * One phone number attached to an address; like IAddressEmail, it pairs the AddressId key with the
 * Address reference to the owning IAddress.
 */
namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// AddressPhone entity class.
  /// </summary>
  /// <codegen path="AddressPhone.ttinclude" ignorewarnings="8655"/>
  public interface IAddressPhone
  {
  int AddressPhoneId
    {
      get;
      set;
    }
  
  
    int AddressId
    {
      get;
      set;
    }
  
  
    string PhoneNumber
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

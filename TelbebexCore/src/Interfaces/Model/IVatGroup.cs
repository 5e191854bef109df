/*
 * A VAT group with a code, a display name, a decimal Value, a nullable Priority and an accounting
 * operation. IsInitial is read-only, while IsDeleted and IsActive are separate flags;
 * IVatGroupsDatabaseService lists active groups and checks whether rooms and services use a group.
 */
namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// VatGroup entity class.
  /// </summary>
  /// <codegen path="VatGroup.ttinclude" ignorewarnings="8655"/>
  public interface IVatGroup
  {
  int VatGroupId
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
  
  
    decimal Value
    {
      get;
      set;
    }
  
  
    bool IsDeleted
    {
      get;
      set;
    }
  
  
    System.Nullable<int> Priority
    {
      get;
      set;
    }

    bool IsInitial
    {
      get;
    }
  
  
    bool IsActive
    {
      get;
      set;
    }

    IAccountingOperation AccountingOperation
    {
      set;
      get;
    }

    string DisplayName
    {
      get;
      set;
    }
  }
}

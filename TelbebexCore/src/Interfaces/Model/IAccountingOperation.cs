/*
 * Describes an accounting operation record with an integer key, a VatTerm identifier and a text
 * description; IVatGroup links to one through its AccountingOperation property.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using Telbebex.Core.Common;

  /// <summary>
  /// AccountingOperation entity class.
  /// </summary>
  /// <codegen path="AccountingOperation.ttinclude" ignorewarnings="8655"/>
  public interface IAccountingOperation
  {
  int AccountingOperationId
    {
      get;
      set;
    }
  
  
    VatTerm Identifier
    {
      get;
      set;
    }
  
  
    string Description
    {
      get;
      set;
    }
  }
}

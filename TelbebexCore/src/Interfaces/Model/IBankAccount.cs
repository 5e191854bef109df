/*
 * A bank account with its account string, the IBank it belongs to and a BankAccountType; companies
 * hold these in their BankAccounts collection.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using Telbebex.Core.Common;

  /// <summary>
  /// BankAccount entity class.
  /// </summary>
  /// <codegen path="BankAccount.ttinclude" ignorewarnings="8655"/>
  public interface IBankAccount
  {
  int BankAccountId
    {
      get;
      set;
    }
  
  
    string Account
    {
      get;
      set;
    }
  
  
    IBank Bank
    {
      set;
      get;
    }
  
  
    BankAccountType Type
    {
      get;
      set;
    }
  }
}

namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;

  /// <summary>
  /// Company Database Service
  /// </summary>
  public interface ICompanyDatabaseService
  {
    /// <summary>
    /// Checks if the company has payment documents.
    /// </summary>
    /// <param name="company">The company.</param>
    /// <returns>
    /// <c>true</c> if company has payment documents; otherwise; <c>false</c>
    /// </returns>
    bool CompanyHasPaymentDocuments(ICompany company);
    }
}

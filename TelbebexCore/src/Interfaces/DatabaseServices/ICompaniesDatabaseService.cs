namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;
  /// <summary>
	/// Companies database service.
	/// </summary>
	public interface ICompaniesDatabaseService : IGroupsDatabaseService<ICompanyGroup>, IDataModelService
    {
        /// <summary>
        /// Adds new company to database.
        /// </summary>
        /// <param name="company">The company.</param>
        void AddCompany(ICompany company);

        /// <summary>
        /// Deletes selected company from database.
        /// </summary>
        /// <param name="company">The company.</param>
        void DeleteCompany(ICompany company);

        /// <summary>
        /// Gets all companies.
        /// </summary>
        /// <returns>The companies.</returns>
        IEnumerable<ICompany> GetCompanies();

        /// <summary>
        /// Gets the names of the companies.
        /// </summary>
        /// <returns>Company names.</returns>
        IEnumerable<string> GetCompanyNames();

        /// <summary>
        /// Gets the company by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The company.</returns>
        ICompany GetCompanyByName(string name);

        /// <summary>
        /// Gets the company by bulstat.
        /// </summary>
        /// <param name="bulstat">The bulstat.</param>
        /// <returns>The company.</returns>
        ICompany GetCompanyByBulstat(string bulstat);

        /// <summary>
        /// Get all companies asynchronously.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="withTuroperator">if set to <c>true</c> return companies with turoperators.</param>
        /// <returns>The companies.</returns>
        Task<IEnumerable<ICompany>> GetCompaniesAsync(CancellationToken cancellationToken, bool withTuroperator = true);

        /// <summary>
        /// Gets the turoperators asynchronously.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The turoperators.</returns>
        Task<IEnumerable<ICompany>> GetTuroperatorsAsync(CancellationToken? cancellationToken = null);

        /// <summary>
        /// Gets the turoperators.
        /// </summary>
        /// <returns>The turoperators.</returns>
        IEnumerable<ICompany> GetTuroperators();

        /// <summary>
        /// Gets all my companies.
        /// </summary>
        /// <returns>My companies.</returns>
        IEnumerable<IPelneLia> GetMyCompanies();

        /// <summary>
        /// Checks for name duplicates in companies database.
        /// </summary>
        /// <param name="companyName">The company name.</param>
        /// <param name="company">Selected company.</param>
        /// <returns>
        /// <c>true</c> if name is duplicate; otherwise; <c>false</c>
        /// </returns>
        bool CheckForNameDuplicates(string companyName, ICompany company);

        /// <summary>
        /// Checks for bulstat duplicates in companies database.
        /// </summary>
        /// <param name="companyBulstat">The company BULSTAT.</param>
        /// <param name="company">Selected company.</param>
        /// <returns>
        /// <c>true</c> if bulstat is duplicate; otherwise; <c>false</c>
        /// </returns>
        bool CheckForBulstatDuplicates(string companyBulstat, ICompany company);

        /// <summary>
        /// Checks if the company has operations.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns>
        /// <c>true</c> if company has operations; otherwise; <c>false</c>
        /// </returns>
        bool CompanyHasOperations(ICompany company);

        /// <summary>
        /// Gets the company in current database context.
        /// </summary>
        /// <param name="company">The single context company.</param>
        /// <returns>The company from current database context.</returns>
        ICompany GetContextCompany(ICompany company);

        /// <summary>
        /// Gets the company in current database context asynchronously.
        /// </summary>
        /// <param name="company">The single context company.</param>
        /// <returns>The company from current database context.</returns>
        Task<ICompany> GetContextCompanyAsync(ICompany company);

        /// <summary>
        /// Gets the context branch of the specified company.
        /// </summary>
        /// <param name="branch">The defined branch.</param>
        /// <returns>The branch from current context.</returns>
        IBranch GetContextCompanyBranch(IBranch branch);

        /// <summary>
        /// Gets the active branch of the context my company.
        /// </summary>
        /// <returns>The active branch of the context my company.</returns>
        IBranch GetActiveBranch();

        /// <summary>
        /// Sets the context activeBranch of the context my company.
        /// </summary>
        /// <param name="activeBranch">The active branch of the context my company.</param>
        void SetActiveBranch(IBranch activeBranch);

        /// <summary>
        /// Gets the active my company.
        /// </summary>
        /// <returns>The active my company if exist; otherwise the default my company.</returns>
        IPelneLia GetActivePelneLia();

        /// <summary>
        /// Gets the active my company identifier.
        /// </summary>
        /// <returns>The active my company identifier</returns>
        int GetCommonActivePelneLiaId();

        /// <summary>
        /// Sets the active my company.
        /// </summary>
        /// <param name="activePelneLia">The active my company.</param>
        void SetActivePelneLia(IPelneLia activePelneLia);

        /// <summary>
        /// Determines whether the specified companies are equal.
        /// </summary>
        /// <param name="firstCompany">The first company.</param>
        /// <param name="secondCompany">The second company.</param>
        /// <returns>
        /// <c>True</c> if the specified companies are equal; otherwise, <c>False</c>.
        /// </returns>
        bool AreCompaniesEqual(ICompany firstCompany, ICompany secondCompany);

        /// <summary>
        /// Determines whether the specified branches are equal.
        /// </summary>
        /// <param name="firstBranch">The first branch.</param>
        /// <param name="secondBranch">The second branch.</param>
        /// <returns>
        /// <c>True</c> if the specified branches are equal; otherwise, <c>False</c>.
        /// </returns>
        bool AreBranchesEqual(IBranch firstBranch, IBranch secondBranch);

        /// <summary>
        /// Deletes the active branch.
        /// </summary>
        void DeleteActiveBranch();

        /// <summary>
        /// Checks if the PelneLia has operations.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns>
        /// <c>true</c> if PelneLia has operations; otherwise; <c>false</c>
        /// </returns>
        bool PelneLiaHasOperations(IPelneLia company);

        /// <summary>
        /// Gets default company from the database context.
        /// </summary>
        /// <returns>The default company.</returns>
        ICompany GetDefaultCompany();

        /// <summary>
        /// Gets the company by bulstat and name.
        /// </summary>
        /// <param name="bulstat">The bulstat.</param>
        /// <param name="name">The name.</param>
        /// <returns>The company.</returns>
        ICompany GetCompanyByBulstatAndName(string bulstat, string name);

        /// <summary>
        /// Finds the instance of the entity in the current context.
        /// </summary>
        /// <param name="company">The delisted entity.</param>
        /// <returns>The context entity or null</returns>
        Task<ICompany> FindContextEntityAsync(ICompany company);

        /// <summary>
        /// Gets all the companies including emails and phones.
        /// </summary>
        /// <returns>The list with companies.</returns>
        IEnumerable<ICompany> GetCompaniesIncludeEmailsAndPhones();

        /// <summary>
        /// Sets the location id of the selected my company.
        /// </summary>
        /// <param name="companyId">The company id.</param>
        /// <param name="locationId">The location id.</param>
        void SetPelneLiaLocation(int companyId, int locationId);
    }
}

/*
 * Implements the companies interface with one working query: GetActivePelneLia finds the hotel's
 * own company among the PelneLia rows. Every other method of the interface throws
 * NotSupportedException, whatever its arguments. Callers can use only that query and the three
 * constant flags, which mark the service as read-only, not draggable and not directly inheritable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The companies; the hotel's own companies are the PelneLia ones.
    /// </summary>
    public class CompaniesDatabaseService : DatabaseServiceBase, ICompaniesDatabaseService
    {
        public CompaniesDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public bool IsDirectlyInheritable => false;

        /// <summary>
        /// IsReadOnly is always true, matching the add, delete and set methods below, which all
        /// throw.
        /// </summary>
        public bool IsReadOnly => true;

        public bool IsDraggable => false;

        /// <summary>
        /// Gets the hotel's own company: the first one of the current status, or null.
        /// </summary>
        public IPelneLia GetActivePelneLia()
        {
            // A status counts as Current by its Identifier, not its StatusId. This query is not
            // run here: Entity Framework folds it into the next one, so both go to the database as
            // a single query.
            var currentStatusIds = this.Context.Set<Status>()
                .Where(s => s.Identifier == (int)StatusCodeId.Current)
                .Select(s => s.StatusId);
            // Among the PelneLia rows with a current status, the lowest CompanyId wins; for
            // example, current companies 7 and 4 give 4. With no current company the result is
            // null.
            return this.Context.Set<PelneLia>().Where(c => currentStatusIds.Contains(c.StatusId)).OrderBy(c => c.CompanyId).FirstOrDefault();
        }

        public void AddCompany(ICompany company)
        {
            // This method and every one below it throw NotSupportedException on any call, so
            // company lists, branches, groups and edits can't be reached through this service.
            throw new NotSupportedException();
        }

        public void DeleteCompany(ICompany company)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ICompany> GetCompanies()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<string> GetCompanyNames()
        {
            throw new NotSupportedException();
        }

        public ICompany GetCompanyByName(string name)
        {
            throw new NotSupportedException();
        }

        public ICompany GetCompanyByBulstat(string bulstat)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The Task-returning methods are not async, so they throw at the call itself, before any
        /// Task exists, not when the caller awaits.
        /// </summary>
        public Task<IEnumerable<ICompany>> GetCompaniesAsync(CancellationToken cancellationToken, bool withTuroperator = true)
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<ICompany>> GetTuroperatorsAsync(CancellationToken? cancellationToken = null)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ICompany> GetTuroperators()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing the hotel's own companies throws too; the only way to reach one is
        /// GetActivePelneLia.
        /// </summary>
        public IEnumerable<IPelneLia> GetMyCompanies()
        {
            throw new NotSupportedException();
        }

        public bool CheckForNameDuplicates(string companyName, ICompany company)
        {
            throw new NotSupportedException();
        }

        public bool CheckForBulstatDuplicates(string companyBulstat, ICompany company)
        {
            throw new NotSupportedException();
        }

        public bool CompanyHasOperations(ICompany company)
        {
            throw new NotSupportedException();
        }

        public ICompany GetContextCompany(ICompany company)
        {
            throw new NotSupportedException();
        }

        public Task<ICompany> GetContextCompanyAsync(ICompany company)
        {
            throw new NotSupportedException();
        }

        public IBranch GetContextCompanyBranch(IBranch branch)
        {
            throw new NotSupportedException();
        }

        public IBranch GetActiveBranch()
        {
            throw new NotSupportedException();
        }

        public void SetActiveBranch(IBranch activeBranch)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No active company id is kept in this service; GetActivePelneLia queries the database
        /// afresh on each call.
        /// </summary>
        public int GetCommonActivePelneLiaId()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Setting the active company is not supported; which company is active follows only from
        /// the statuses stored with the PelneLia rows.
        /// </summary>
        public void SetActivePelneLia(IPelneLia activePelneLia)
        {
            throw new NotSupportedException();
        }

        public bool AreCompaniesEqual(ICompany firstCompany, ICompany secondCompany)
        {
            throw new NotSupportedException();
        }

        public bool AreBranchesEqual(IBranch firstBranch, IBranch secondBranch)
        {
            throw new NotSupportedException();
        }

        public void DeleteActiveBranch()
        {
            throw new NotSupportedException();
        }

        public bool PelneLiaHasOperations(IPelneLia company)
        {
            throw new NotSupportedException();
        }

        public ICompany GetDefaultCompany()
        {
            throw new NotSupportedException();
        }

        public ICompany GetCompanyByBulstatAndName(string bulstat, string name)
        {
            throw new NotSupportedException();
        }

        public Task<ICompany> FindContextEntityAsync(ICompany company)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ICompany> GetCompaniesIncludeEmailsAndPhones()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The company's location can't be changed here either, whatever ids are passed.
        /// </summary>
        public void SetPelneLiaLocation(int companyId, int locationId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Company groups are mapped in ApplicationDataContext, keyed by GroupId with an optional
        /// Parent, but this service neither creates, reads nor deletes them.
        /// </summary>
        public ICompanyGroup CreateGroup()
        {
            throw new NotSupportedException();
        }

        public void AddGroup(ICompanyGroup group)
        {
            throw new NotSupportedException();
        }

        public void DeleteGroup(ICompanyGroup group)
        {
            throw new NotSupportedException();
        }

        public ICompanyGroup GetRootGroup()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ICompanyGroup> GetAllGroups()
        {
            throw new NotSupportedException();
        }

        public Task<IEnumerable<ICompanyGroup>> GetAllGroupsAsync()
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(ICompanyGroup firstGroup, ICompanyGroup secondGroup)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Like every other group method, finding a group's context copy throws, even for a null
        /// group.
        /// </summary>
        public ICompanyGroup GetContextGroup(ICompanyGroup group)
        {
            throw new NotSupportedException();
        }
    }
}

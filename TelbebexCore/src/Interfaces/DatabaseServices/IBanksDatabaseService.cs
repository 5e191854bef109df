using Telbebex.Core.Interfaces.Model;
using System.Collections.Generic;

namespace Telbebex.Core.Interfaces.DatabaseServices
{
    /// <summary>
    /// Methods and properties for banks
    /// </summary>
    public interface IBanksDatabaseService : IDataModelService
    {
        /// <summary>
        /// Adding bank
        /// </summary>
        /// <param name="bank">Bank</param>
        void Add(IBank bank);

        /// <summary>
        /// Remove the bank
        /// </summary>
        /// <param name="bank">Bank</param>
        void Delete(IBank bank);

        /// <summary>
        /// Get all banks from the database
        /// </summary>
        /// <returns>List with banks</returns>
        IEnumerable<IBank> GetAllBanks();

        /// <summary>
        /// Find bank by name
        /// </summary>
        /// <param name="name">Data for matching</param>
        /// <returns>List with banks that include parameter in name</returns>
        IEnumerable<IBank> FindByName(string name);

        /// <summary>
        /// Find bank by code
        /// </summary>
        /// <param name="code">Data for matching</param>
        /// <returns>List with banks that include parameter in code</returns>
        IEnumerable<IBank> FindByCode(string code);

        /// <summary>
        /// Adding bank account
        /// </summary>
        /// <param name="bankAccount">Bank account</param>
        void AddBankAccount(IBankAccount bankAccount);

        /// <summary>
        /// Check about bank availability in the context
        /// </summary>
        /// <param name="bank">Bank</param>
        /// <returns>If bank available in context - return it. If not - information with empty matherial about bank </returns>
        IBank GetContextBank(IBank bank);

        /// <summary>
        /// Check about bank account availability in the context
        /// </summary>
        /// <param name="bankAccount">Bank account</param>
        /// <returns>If bank account available in context - return it. If not - information with empty matherial about bank account</returns>
        IBankAccount GetContextBankAccount(IBankAccount bankAccount);
    }
}

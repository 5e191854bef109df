/*
 * Declares package reads on top of the shared data model service: one package by its main id, or
 * every package at once.
 */
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Interfaces.Model;
using System.Collections.Generic;
using System.Threading;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Packages database service.
    /// </summary>
    public interface IPackagesDatabaseService : IDataModelService
    {
        Task<IPackage> GetPackageByMainId(int mainId);

        /// <summary>
        /// Reads every package; the token can cancel the read.
        /// </summary>
        Task<IEnumerable<IPackage>> GetAllAsync(CancellationToken cancellationToken);
    }
}

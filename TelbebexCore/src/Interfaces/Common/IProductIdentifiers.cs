/*
 * Read-only identity of the running product and of its updater, plus where its configuration, app
 * data and default skin are found.
 */
using System;

namespace Telbebex.Core.Interfaces.Common
{
    public interface IProductIdentifiers
    {
        short ProductId { get; }

        string ProductVersion { get; }

        int FixNumber { get; }

        DateTime ReleaseDate { get; }

        string ProductName { get; }

        /// <summary>
        /// The updater has its own id and name, separate from ProductId and ProductName.
        /// </summary>
        short UpdaterProductId { get; }

        string UpdaterProductName { get; }

        string ConfigFileName { get; }

        string ConfigFilePath { get; }

        string AppDataFolderPath { get; }

        string DefaultSkinUri { get; }

        int ActivationId { get; }
    }
}

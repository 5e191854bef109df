using System.Collections.Generic;
using Telbebex.Framework.Core.Interfaces.UI;

namespace Telbebex.Framework.Core.Interfaces.Services
{
    /// <summary>
    /// Manages the pages (tabs) of the shell.
    /// </summary>
    public interface IPageManagerService
    {
        /// <summary>
        /// Gets the open pages.
        /// </summary>
        IEnumerable<IPageViewModel> Pages { get; }

        /// <summary>
        /// Opens a page and makes it the active one.
        /// </summary>
        void Add(IPageViewModel page);

        /// <summary>
        /// Makes the open page with the given display name the active one.
        /// </summary>
        void ActivatePage(string displayName);

        /// <summary>
        /// Closes all pages the usual way, each through its close command.
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// Closes all pages without asking them.
        /// </summary>
        void ForceRemoveAll();

        /// <summary>
        /// Closes all pages except the given one.
        /// </summary>
        void RemoveAllButThis(IPageViewModel page);
    }
}

using Telbebex.Core.Interfaces.Common;

namespace Telbebex.Framework.Core.Interfaces.Common
{
    /// <summary>
    /// The product identifiers of a desktop application, with the defaults of its database settings.
    /// </summary>
    public interface IDesktopProductIdentifiers : IProductIdentifiers
    {
        string DefaultServer { get; }

        string DefaultUser { get; }

        string DefaultPassword { get; }

        string DefaultDatabase { get; }
    }
}

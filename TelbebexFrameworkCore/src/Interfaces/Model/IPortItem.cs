namespace Telbebex.Framework.Core.Interfaces.Model
{
    /// <summary>
    /// A configured TCP port the program listens on.
    /// </summary>
    public interface IPortItem
    {
        string Name { get; }

        int Port { get; }

        /// <summary>
        /// The local address the port is bound to; when empty, the listener picks the machine's
        /// last 192.* address.
        /// </summary>
        string Address { get; }
    }
}

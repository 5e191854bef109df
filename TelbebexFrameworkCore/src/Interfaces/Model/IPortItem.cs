namespace Telbebex.Framework.Core.Interfaces.Model
{
    /// <summary>
    /// A configured TCP port the program listens on.
    /// </summary>
    public interface IPortItem
    {
        string Name { get; }

        int Port { get; }
    }
}

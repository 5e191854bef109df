using Telbebex.Framework.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Models
{
    /// <summary>
    /// A configured TCP port, filled from an item of the local configuration's JSON list.
    /// </summary>
    public class PortItem : IPortItem
    {
        public string Name { get; set; }

        public int Port { get; set; }

        public string Address { get; set; }
    }
}

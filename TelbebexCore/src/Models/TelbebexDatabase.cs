/*
 * Plain data holder describing a database by name, company name, optional product id, version and
 * code.
 */
namespace Telbebex.Core.Models
{
    using IModel = Telbebex.Core.Interfaces.Model;

    public class TelbebexDatabase : IModel.ITelbebexDatabase
    {
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public short? ProductId { get; set; }
        public string Version { get; set; }
        public string Code { get; set; }
    }
}

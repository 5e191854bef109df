using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Telbebex.Hotel.Core.DataContext;
using Xunit;

namespace Telbebex.Tests.Data
{
    public class ApplicationDataContextModelTests
    {
        [Fact]
        public void TheMappingBuildsTheModelForSqlServer()
        {
            var modelBuilder = new DbModelBuilder();
            new ModelOnlyContext().CreateModel(modelBuilder);

            // Build checks keys, relationships and the table mapping against the SQL Server
            // provider's manifest without opening a connection.
            DbModel model = modelBuilder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));

            Assert.NotNull(model.Compile());
        }

        /// <summary>
        /// Gives the context's mapping to a model builder; it never connects.
        /// </summary>
        private class ModelOnlyContext : ApplicationDataContext
        {
            public ModelOnlyContext()
                : base("Data Source=.;Initial Catalog=Model")
            {
            }

            public void CreateModel(DbModelBuilder modelBuilder)
            {
                this.OnModelCreating(modelBuilder);
            }
        }
    }
}

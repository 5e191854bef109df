/*
 * Checks that local settings written through the configuration service outlive a restart and that
 * the connection strings are built from them. Each Start runs a new bootstrapper and returns its
 * configuration service, so any value read after a Start was loaded from the saved file. The file
 * is deleted before the test and again in finally, so each run begins and ends without one.
 */
using Telbebex.Core.Cryptography;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop;
using Unity;
using Xunit;

namespace Telbebex.Tests.Desktop
{
    [Collection("Local configuration")]
    public class ConfigurationServiceTests
    {
        private static ConfigurationServiceBase Start()
        {
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
            return (ConfigurationServiceBase)bootstrapper.Container.Resolve<IConfigurationServiceBase>();
        }

        [Fact]
        public void LocalSettingsSurviveASaveAndAReloadAndMakeTheConnectionStrings()
        {
            ConfigurationServiceBase configuration = Start();
            // The first start is only a way to reach DeleteConfigFile, so the next start begins
            // with default settings.
            configuration.DeleteConfigFile();
            try
            {
                configuration = Start();
                // With no file, the update check defaults to on.
                Assert.Equal(true, configuration.GetLocalConfiguration(ConfigurationKeyBase.IsCheckForUpdate));
                configuration.SetLocalConfiguration(ConfigurationKeyBase.Server, "127.0.0.1");
                configuration.SetLocalConfiguration(ConfigurationKeyBase.Catalog, "Hotel1");
                configuration.SetLocalConfiguration(ConfigurationKeyBase.UserName, "desk");
                // The password is stored encrypted, while the connection strings below hold it in
                // plain form, semicolon included.
                configuration.SetLocalConfiguration(ConfigurationKeyBase.Password, Cryptography.Encrypt("s3cret;"));
                configuration.SetLocalConfiguration("LastRoom", 12);

                configuration = Start();
                Assert.Equal(12, configuration.GetLocalConfiguration("LastRoom"));
                Assert.Null(configuration.GetLocalConfiguration("NoSuchKey"));
                Assert.Equal(
                    "Data Source=127.0.0.1;Initial Catalog=Hotel1;Persist Security Info=True;User ID=desk;Password=s3cret;;MultipleActiveResultSets=true;",
                    configuration.ApplicationConnectionString);
                // The asynchronous string is the plain one with the asynchronous option appended.
                Assert.Equal(configuration.ApplicationConnectionString + "Asynchronous Processing=True", configuration.ApplicationAsyncConnectionString);
                // The catalog connection string differs from the application one only in its
                // catalog name.
                Assert.Equal(
                    "Data Source=127.0.0.1;Initial Catalog=" + CatalogDatabase.Name + ";Persist Security Info=True;User ID=desk;Password=s3cret;;MultipleActiveResultSets=true;",
                    configuration.DatabasesCatalogConnectionString);
            }
            finally
            {
                configuration.DeleteConfigFile();
            }
        }
    }
}

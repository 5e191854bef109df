using Telbebex.Core.Events;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop;
using Telbebex.Prism.Events;
using Unity;
using Xunit;

namespace Telbebex.Tests.External
{
    [Collection("Local configuration")]
    public class CompanySwitchTests
    {
        [Fact]
        public void ACompanySwitchLeavesSwitchedOffPollsStopped()
        {
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
            IUnityContainer container = bootstrapper.Container;
            var configuration = (ConfigurationServiceBase)container.Resolve<IConfigurationServiceBase>();
            configuration.SetLocalConfiguration(Bootstrapper.DataContextSetting, "InMemory");
            try
            {
                container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Publish(new object());

                Assert.Null(container.Resolve<IQuendooReservationService>().Timer);
                Assert.Null(container.Resolve<IHotelRunnerReservationService>().Timer);
            }
            finally
            {
                configuration.DeleteConfigFile();
            }
        }
    }
}

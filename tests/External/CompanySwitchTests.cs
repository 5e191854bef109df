/*
 * Publishes the active-company-changed event on the running program and checks that neither
 * booking feed has a poll timer afterwards, so the switch doesn't start their polling.
 */
using Telbebex.Core.Events;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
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
            using (var program = new LocalProgram())
            {
                IUnityContainer container = program.Container;
                container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Publish(new object());

                Assert.Null(container.Resolve<IQuendooReservationService>().Timer);
                Assert.Null(container.Resolve<IHotelRunnerReservationService>().Timer);
            }
        }
    }
}

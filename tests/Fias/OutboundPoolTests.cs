using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;
using Xunit;

namespace Telbebex.Tests.Fias
{
    [Collection("Local configuration")]
    public class OutboundPoolTests
    {
        [Fact]
        public void ACheckOutSentThroughThePoolReachesTheConnectedClientAsGO()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                var pool = program.Container.Resolve<ITCPComunicationPool>();
                var stay = new Stay { OperationItem = new StayRoom { Number = "101" } };
                string reply = null;
                for (int attempt = 0; attempt < 25 && reply == null; attempt++)
                {
                    // The server takes the client on its own thread; until then nothing is sent.
                    pool.SendMessageToCommunicationChannels(MessageType.CheckOutMessageSent, stay);
                    reply = client.Read(200);
                }

                Assert.Equal("GO|RN101|SGN|", reply);
            }
        }

        // The stay and its room, until the hotel entity classes are in the build.
        private class Stay : IOperation
        {
            public string Number { get; set; }
            public OperationType OperationType { get; set; }
            public IOperationState State { get; set; }
            public IReservation Reservation { get; set; }
            public IOperationItem OperationItem { get; set; }
            public System.DateTime FromDate { get; set; }
            public System.DateTime ToDate { get; set; }
            public System.DateTime? CheckinDate { get; set; }
            public System.DateTime? CheckoutDate { get; set; }
            public int AdultsNumber { get; set; }
            public int ChildrenNumber { get; set; }
            public decimal Amount { get; set; }
            public ICollection<IOperationAccount> Accounts { get; set; }
            public ICollection<IOperationDetail> OperationDetails { get; set; }
            public int MainObjectId { get; set; }
            public ICollection<ISpaOperation> SpaOperations { get; set; }
            public IOperationGroup OperationGroup { get; set; }
        }

        private class StayRoom : IRoom
        {
            public string Number { get; set; }
            public RoomStatusTypes RoomStatus { get; set; }
            public int Capacity { get; set; }
            public int MainObjectId { get; set; }
            public string BuildingNumber { get; set; }
            public string Floor { get; set; }
            public ILocation Location { get; set; }
            public int OperationItemId { get; set; }
            public IServiceAndItem ServiceAndItem { get; set; }
        }
    }
}

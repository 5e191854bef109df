/*
 * Checks that a check-out sent through the program's TCP communication pool reaches a connected
 * FIAS client as a GO record carrying the stay's room number.
 */
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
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
                var stay = new Operation { OperationItem = new Room { Number = "101" } };
                string reply = null;
                // Up to 25 tries, each reading for 200 ms, give the server about five seconds to
                // accept the client; after that, one send should arrive.
                for (int attempt = 0; attempt < 25 && reply == null; attempt++)
                {
                    // The server takes the client on its own thread; until then nothing is sent.
                    pool.SendMessageToCommunicationChannels(MessageType.CheckOutMessageSent, stay);
                    reply = client.Read(200);
                }

                // The RN field must carry the number 101 taken from the stay's room.
                Assert.Equal("GO|RN101|SGN|", reply);
            }
        }
    }
}

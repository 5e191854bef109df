/*
 * Drives the program's FIAS server end to end. Each test starts a FiasProgram on a free loopback
 * port and, where needed, seeds the FiasHotel data into its container. It then sends records
 * through a FiasClient and checks both the replies and the data context afterward. Exchange sends
 * one record and collects replies up to the given code, so Single() also asserts that no other
 * reply came before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telbebex.Core.Common;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;
using Xunit;

namespace Telbebex.Tests.Fias
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time; each FiasProgram writes the local
    /// configuration and deletes it on disposal, so two programs running together would clash.
    /// </summary>
    [Collection("Local configuration")]
    public class FiasRecordsTests
    {
        /// <summary>
        /// The yyMMdd form used in the DA field, taken once when the class loads.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyMMdd");

        [Fact]
        public void LinkStartAndLinkAliveAreAnswered()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                // LS and LA are each answered by exactly one record of the same code carrying
                // today's date; only the date is checked, not the time that follows TI.
                Assert.StartsWith("LS|DA" + Today + "|TI", client.Exchange("LS|DA" + Today + "|TI120000|", "LS").Single());
                Assert.StartsWith("LA|DA" + Today + "|TI", client.Exchange("LA|DA" + Today + "|TI120001|", "LA").Single());
            }
        }

        [Fact]
        public void DatabaseResyncListsTheOccupiedRoomsGuestAndTheFreeRoom()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                // DR is answered by DS, then a record per room, then DE, where Exchange stops
                // collecting.
                IList<string> replies = client.Exchange("DR|DA" + Today + "|TI120000|", "DE");

                // DS echoes the request's date and time exactly.
                Assert.Equal("DS|DA" + Today + "|TI120000|", replies.First());
                string guest = replies.Single(r => r.StartsWith("GI|RN102|"));
                // The pass code comes from the program's own operations service, so the
                // expectation follows whatever code it derives from the stay.
                string passCode = program.Container.Resolve<IOperationsServices>().GetPassCodeFromOperationNumber(hotel.Stay, true);
                Assert.Contains("|G#" + FiasHotel.StayNumber + "|", guest);
                // The seeded guest in room 102 is Anna Berg, with BG in GL.
                Assert.Contains("|GLBG|GFAnna|GNBerg|", guest);
                Assert.Contains("|GA" + hotel.Stay.FromDate.ToString("yyMMddHHmm") + "|GD" + hotel.Stay.ToDate.ToString("yyMMddHHmm") + "|", guest);
                // 100m.ToString("#.00") gives 100.00 or 100,00 depending on the current culture,
                // so the expectation follows the culture the test runs under.
                Assert.Contains("|A1N|A3" + 100m.ToString("#.00") + "|", guest);
                Assert.Contains("|A8A|", guest);
                Assert.EndsWith("|$P" + passCode + "|SGN|SF", guest);
                // Room 101 has no stay, so it comes as a GO record rather than GI.
                Assert.Contains("GO|RN101|SGN|SF|", replies);
                Assert.StartsWith("DE|DA", replies.Last());
            }
        }

        [Fact]
        public void DatabaseResyncWithAStayOnSpaPremisesStillListsTheRooms()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                IDataContext context = program.Container.Resolve<IDataContext>();
                // A premises item with an operation whose state and dates are copied from the
                // seeded stay; its number S1 must not appear as a room in the resync.
                var sauna = new Premises { OperationItemId = 800, Number = "S1", Name = "Sauna", Capacity = 2 };
                context.Set<Premises>().Add(sauna);
                context.Set<Operation>().Add(new Operation { OperationId = 800, Number = "0000000800", MainObjectId = 800, State = hotel.Stay.State, OperationStateId = hotel.Stay.OperationStateId, OperationItem = sauna, OperationItemId = 800, FromDate = hotel.Stay.FromDate, ToDate = hotel.Stay.ToDate, AdultsNumber = 1 });
                context.SaveChanges();

                IList<string> replies = client.Exchange("DR|DA" + Today + "|TI120000|", "DE");

                Assert.Single(replies, r => r.StartsWith("GI|RN102|"));
                Assert.Contains("GO|RN101|SGN|SF|", replies);
                Assert.DoesNotContain(replies, r => r.Contains("|RNS1|"));
            }
        }

        [Fact]
        public void BillRequestGivesAnItemPerChargeAndTheBalance()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel.Seed(program.Container);
                // The reply carries the stay's own number in G#, not the 42 sent.
                IList<string> replies = client.Exchange("XR|RN102|G#42|DA" + Today + "|TI120000|", "XB");

                Assert.Equal(2, replies.Count(r => r.StartsWith("XI|")));
                // BI and BA carry amounts in hundredths: 9000 and 1000 are the 90 and 10 of the
                // two charges, and BA10000 is their sum of 100.
                Assert.Contains(replies, r => r.StartsWith("XI|BDDouble room|BI9000|DC100|G#" + FiasHotel.StayNumber + "|RN102|"));
                Assert.Contains(replies, r => r.StartsWith("XI|BDMinibar|BI1000|DC101|"));
                Assert.StartsWith("XB|RN102|G#" + FiasHotel.StayNumber + "|BA10000|", replies.Last());
            }
        }

        [Fact]
        public void CheckInOfANewGuestIntoTheFreeRoomMakesTheStay()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel.Seed(program.Container);
                // A GI for a room with no stay is answered with LA and makes a checked-in stay
                // from today, whose customer name joins GF and GN.
                string reply = client.Exchange("GI|RN101|GFJohn|GNSmith|DA" + Today + "|TI120000|A4M|A8A|", "LA").Single();

                Assert.StartsWith("LA|DA", reply);
                Operation stay = program.Container.Resolve<IDataContext>().Set<Operation>()
                    .Single(o => ((Room)o.OperationItem).Number == "101");
                Assert.Equal(DateTime.Today, stay.FromDate.Date);
                Assert.Equal((int)OperationStateType.CheckedIn, stay.State.Identifier);
                Assert.Contains(stay.Accounts, a => a.Customer != null && a.Customer.Name == "John Smith");

                // The bill of the stay the program made is found by its number, as XR pads it.
                IList<string> replies = client.Exchange("XR|RN101|G#" + stay.Number.TrimStart('0') + "|DA" + Today + "|TI120001|", "XB");
                // One XI per account detail of the new stay.
                Assert.Equal(stay.Accounts.SelectMany(a => a.AccountDetails).Count(), replies.Count(r => r.StartsWith("XI|") && r.Contains("|G#" + stay.Number + "|RN101|")));
                Assert.StartsWith("XB|RN101|G#" + stay.Number + "|BA", replies.Last());
            }
        }

        [Fact]
        public void CheckInOnABookedRoomChecksTheBookingIn()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                // The G# of the seeded booking on room 103 makes the check-in act on that booking.
                string reply = client.Exchange("GI|RN103|G#" + FiasHotel.BookingNumber + "|GFBoris|GNKolev|DA" + Today + "|TI120000|", "LA").Single();

                Assert.StartsWith("LA|DA", reply);
                Assert.Equal((int)OperationStateType.CheckedIn, hotel.Booking.State.Identifier);
                // The seeded stay and booking are two operations, so the check-in added none.
                Assert.Equal(2, program.Container.Resolve<IDataContext>().Set<Operation>().Count());
            }
        }

        [Fact]
        public void PostingSimpleIsAnsweredWithPostingAnswer()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel.Seed(program.Container);
                // A simple posting to the occupied room is acknowledged by one PA whose AS is OK.
                string reply = client.Exchange("PS|RN102|PTM|TA1250|DA" + Today + "|TI120000|", "PA").Single();

                Assert.StartsWith("PA|RN102|ASOK|DA", reply);
            }
        }

        [Fact]
        public void RoomEquipmentWithAMaidStatusChangesTheRoomStatus()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                // RE gets no reply, so it is sent without Exchange, and the room's status is
                // polled with Eventually until RS1 has set NeedsCleaning.
                client.Send("RE|RN101|RS1|DA" + Today + "|TI120000|");

                Assert.True(FiasHotel.Eventually(() => hotel.Free.RoomStatus.HasFlag(RoomStatusTypes.NeedsCleaning)));
            }
        }

        [Fact]
        public void BillPaidRecordsAPaymentOfTheAmountOnTheOpenCharge()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                // 80 is more than one unit of the 2 x 50 room charge, so the charge's quantity counts.
                string reply = client.Exchange("BI|RN102|G#" + FiasHotel.StayNumber + "|BA80.00|PTC|DA" + Today + "|TI120000|", "LA").Single();

                Assert.StartsWith("LA|DA", reply);
                // The whole 80 lands on the room charge as a single payment.
                Assert.Equal(80m, hotel.RoomCharge.Payments.Single().Amount);
            }
        }

        [Fact]
        public void BillPaidOverTwoChargesAndAgainGivesEveryPaymentTheStatusInForce()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel hotel = FiasHotel.Seed(program.Container);
                // 95 pays the room charge's 90 in full and 5 of the minibar's 10; the second 5 pays the rest.
                Assert.StartsWith("LA|DA", client.Exchange("BI|RN102|G#" + FiasHotel.StayNumber + "|BA95.00|PTC|DA" + Today + "|TI120000|", "LA").Single());
                Assert.StartsWith("LA|DA", client.Exchange("BI|RN102|G#" + FiasHotel.StayNumber + "|BA5.00|PTC|DA" + Today + "|TI120001|", "LA").Single());

                var payments = hotel.Stay.Accounts.SelectMany(a => a.AccountDetails).SelectMany(d => d.Payments).ToList();
                Assert.Equal(100m, payments.Sum(p => p.Amount));
                // Paying in two steps must leave no zero-amount payment behind, and every payment
                // must stay Current.
                Assert.DoesNotContain(payments, p => p.Amount == 0m);
                Assert.All(payments, p => Assert.Equal((int)StatusCodeId.Current, p.EntityStatus.Identifier));
            }
        }

        [Fact]
        public void TangMakesAStayWithItsGuestsStateAndPayments()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel.Seed(program.Container);
                // Before the checkout time (11:00 without the setting) the arrival belongs to last night.
                string reply = client.Exchange(
                    "TANG|RN101|GA" + Today + "080000|GD" + DateTime.Today.AddDays(2).ToString("yyMMdd") + "110000|" +
                    "GFBG;Ivan;Petrov;Ivanov;M;;;19800101;8001011111|GFBG;Maria;Petrova;Ivanova;F;;;19820202;8202022222|A3100.00|A8R|", "LA").Single();

                Assert.StartsWith("LA|DA", reply);
                Operation stay = program.Container.Resolve<IDataContext>().Set<Operation>()
                    .Single(o => ((Room)o.OperationItem).Number == "101");
                Assert.Equal(DateTime.Today.AddDays(-1), stay.FromDate.Date);
                // With A8R the stay made by TANG is a confirmed reservation, not checked in.
                Assert.Equal((int)OperationStateType.ConfirmedReservation, stay.State.Identifier);
                var guests = stay.Accounts.Where(a => a.Customer != null).Select(a => a.Customer.Name).ToList();
                // The customer name joins the second to fourth parts of the ';'-separated GF
                // field, e.g. Ivan Petrov Ivanov.
                Assert.Contains("Ivan Petrov Ivanov", guests);
                Assert.Contains("Maria Petrova Ivanova", guests);
                var payments = stay.Accounts.SelectMany(a => a.AccountDetails).SelectMany(d => d.Payments).ToList();
                // A3 of 100.00 becomes payments totalling 100, all Current.
                Assert.Equal(100m, payments.Sum(p => p.Amount));
                Assert.All(payments, p => Assert.Equal((int)StatusCodeId.Current, p.EntityStatus.Identifier));
            }
        }

        [Fact]
        public void TangWithTheNumberOfABookingChecksItInWithItsNewGuestsOnItsAccountsInOrder()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                FiasHotel.Seed(program.Container);
                string dates = "|GA" + Today + "140000|GD" + DateTime.Today.AddDays(2).ToString("yyMMdd") + "110000|";
                // Two nights, no advance amount (A3): the booking is made and nothing is paid.
                Assert.StartsWith("LA|DA", client.Exchange(
                    "TANG|RN101" + dates + "GFBG;Ivan;Petrov;Ivanov;M;;;19800101;8001011111|GFBG;Maria;Petrova;Ivanova;F;;;19820202;8202022222|A8R|", "LA").Single());
                // The booking made by the first TANG; its number goes into G# of the next ones.
                Operation booking = program.Container.Resolve<IDataContext>().Set<Operation>().Single(o => ((Room)o.OperationItem).Number == "101");
                string tang = "TANG|RN101|G#" + booking.Number + dates;
                // A GF with only two parts is rejected with ERMissingCustomersTag.
                Assert.Equal("ERMissingCustomersTag|", client.Exchange(tang + "GFBG;Petar|", "ER").Single());

                // The record is read in two parts, cut between the two bytes of its first Cyrillic letter.
                client.SendInTwoParts(tang + "GFBG;Петър;Kolev;Kolev;M;;;19900101;9001011111|GFBG;Elena;Koleva;Koleva;F;;;19910101;9101011111|",
                    Encoding.UTF8.GetByteCount("\x02" + tang + "GFBG;") + 1);

                // The record was already sent in two parts, so only the reply is read here.
                Assert.StartsWith("LA|DA", client.Read());
                Assert.Equal((int)OperationStateType.CheckedIn, booking.State.Identifier);
                // The new guests are the booking's customers, in the order of their GF fields, the
                // first keeping its Cyrillic name intact across the cut.
                Assert.Equal(new[] { "Петър Kolev Kolev", "Elena Koleva Koleva" },
                    booking.Accounts.Where(a => a.OperationAccountType == OperationAccountType.Customer).Select(a => a.Customer.Name));
                // The booking's records carried no A3, so none of its accounts gets a payment.
                Assert.Empty(booking.Accounts.SelectMany(a => a.AccountDetails).SelectMany(d => d.Payments));
                // Each night keeps its room charge and both guests' places.
                Assert.Equal(4, booking.OperationDetails.Count(d => d.StatusId == (int)StatusCodeId.Current));
                // Every account detail stays Current after the check-in.
                Assert.All(booking.Accounts.SelectMany(a => a.AccountDetails), d => Assert.Equal((int)StatusCodeId.Current, d.StatusId));
            }
        }

        [Fact]
        public void TangWithoutARoomIsAnsweredWithMissingRoomTag()
        {
            using (FiasProgram program = FiasProgram.Start())
            using (FiasClient client = program.Connect())
            {
                // No data is seeded: a TANG without RN is answered with an error record alone.
                string reply = client.Exchange(
                    "TANG|GA" + Today + "140000|GD" + DateTime.Today.AddDays(1).ToString("yyMMdd") + "110000|GFBG;Ivan;Petrov;Ivanov;M;;;19800101;8001011111|A30|", "ER").Single();

                Assert.Equal("ERMissingRoomTag|", reply);
            }
        }
    }
}

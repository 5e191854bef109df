/*
 * Exercises the door-lock card jobs through device interfaces that the running program's service
 * creates: writing a guest card, reading it back, cancelling it and reporting it lost, plus the
 * card dialog's view model. Each device comes from NewCard, which sets the room and the check-in
 * and check-out times before any card job. CardInfo holds its fields joined by space, newline and
 * space; the first field is read as the serial, then come the room and, for a guest card, the two
 * times.
 */
using System;
using System.Globalization;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces.ViewModels;
using Unity;
using Xunit;

namespace Telbebex.Tests.Devices
{
    /// <summary>
    /// The door-lock card jobs through the device module of the started program, on the LockSDK stand-in.
    /// </summary>
    [Collection("Local configuration")]
    public class DoorLockCardTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test and calls Dispose after it, so
        /// each test gets its own program.
        /// </summary>
        private readonly LocalProgram program = new LocalProgram();

        public void Dispose()
        {
            this.program.Dispose();
        }

        [Fact]
        public void GuestCardReadsBackItsRoomAndStayUntilCancelled()
        {
            IDoorLockDeviceInterface device = this.NewCard("204", new DateTime(2026, 5, 10, 14, 0, 0), new DateTime(2026, 5, 12, 11, 30, 0));
            Assert.Equal(1, device.MakeGuestCard());

            Assert.Equal(1, device.ReadCard());
            // Splitting on the full separator keeps the spaces out of the fields, so card[1] is
            // the room and card[2] and card[3] are the times in yyyy-MM-dd HH:mm:ss form.
            string[] card = device.CardInfo.Split(new[] { " \n " }, StringSplitOptions.None);
            Assert.Equal(new[] { "204", "2026-05-10 14:00:00", "2026-05-12 11:30:00" }, new[] { card[1], card[2], card[3] });

            Assert.Equal(1, device.CancelCard());
            // Once cancelled, the card no longer reads, and a second cancel fails.
            Assert.NotEqual(1, device.ReadCard());
            Assert.NotEqual(1, device.CancelCard());
        }

        [Fact]
        public void LostCardReportsTheLostCardsSerialAndRoom()
        {
            IDoorLockDeviceInterface device = this.NewCard("305", DateTime.Today, DateTime.Today.AddDays(1));
            Assert.Equal(1, device.MakeGuestCard());
            Assert.Equal(1, device.ReadCard());
            // Splitting on the newline alone leaves spaces around the first field, hence the Trim.
            string serial = device.CardInfo.Split('\n')[0].Trim();

            Assert.Equal(1, device.LostCard());
            Assert.Equal(serial + " \n 305 \n 0", device.CardInfo);
            Assert.NotEqual(1, device.LostCard());
        }

        [Fact]
        public void DialogWritesTheCardAndReadsItBack()
        {
            // DeviceInterfaceServices.ShowRegisterDoorLockCardView builds the view model this way; its view is WPF.
            var dialog = new DoorLockDeviceInterfaceViewModel(this.program.Container, this.NewCard(null, DateTime.Today, DateTime.Today));
            // With no room number set, the configure command can't execute.
            Assert.False(dialog.ConfigureCardCommand.CanExecute(null));
            dialog.DoorLockDeviceInterface.RoomNumber = "12";
            dialog.FromDateDate = new DateTime(2026, 7, 1);
            // Only the time of day of this value is expected on the card; the to-date gets no
            // time, so the expected check-out is midnight.
            dialog.FromDateTime = new DateTime(1, 1, 1, 15, 0, 0);
            dialog.ToDateDate = new DateTime(2026, 7, 3);
            dialog.ConfigureCardCommand.Execute(null);
            Assert.EndsWith(" \n 12 \n 2026-07-01 15:00:00 \n 2026-07-03 00:00:00", dialog.CardInfo);

            // A second dialog on a new device reads what the first wrote, so the written card
            // doesn't depend on the device object that made it.
            var reader = new DoorLockDeviceInterfaceViewModel(this.program.Container, this.NewCard(null, DateTime.Today, DateTime.Today));
            reader.ReadCardCommand.Execute(null);
            Assert.Equal(dialog.CardInfo, reader.CardInfo);
        }

        private IDoorLockDeviceInterface NewCard(string room, DateTime checkin, DateTime checkout)
        {
            IDoorLockDeviceInterface device = this.program.Container.Resolve<IDoorLockDeviceInterfaceService>().CreateDeviceInterfaceFactory();
            device.RoomNumber = room;
            device.CheckinTime = checkin;
            device.CheckoutTime = checkout;
            return device;
        }
    }
}

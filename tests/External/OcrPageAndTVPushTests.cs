/*
 * Runs two end-to-end checks from the program's start against local servers. The first drives the
 * OCR document page, which lists the company's uploaded files, reads one through the OCR service,
 * marks it taken and appends a file delivered later. The second checks the TV push, which after
 * logging in sends the rooms of current stays and their bill lines. Reflection helpers reach the
 * page's non-public members, and one wrapper lets page steps finish when only the WPF assembly
 * fails to load. The TV test waits for the start-up push, inserts rows, then re-triggers the push
 * with a company-change event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Events;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services;
using Telbebex.Prism.Events;
using Telbebex.Stubs.OutsideServers;
using Unity;
using Xunit;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Tests.External
{
    /// <summary>
    /// The OCR page with its Sendera files, and the TV push of the active stays, from the program's
    /// start against the stand-ins. Rows use the seeded statuses and ids from 100 on.
    /// </summary>
    [Collection("Local configuration")]
    public class OcrPageAndTVPushTests
    {
        /// <summary>
        /// Covers public and non-public instance members, so the helpers also reach private fields
        /// such as the page's images service.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A property's non-null value wins, and otherwise a field of the same name is read; a name
        /// matching neither makes GetField return null and the call throw.
        /// </summary>
        private static object Get(object target, string name) => target.GetType().GetProperty(name, Members)?.GetValue(target) ?? target.GetType().GetField(name, Members).GetValue(target);

        /// <summary>
        /// Finds the method by name alone, so it must not be overloaded, since GetMethod then
        /// throws AmbiguousMatchException; exceptions from the target come back wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static object Call(object target, string name, params object[] arguments) => target.GetType().GetMethod(name, Members).Invoke(target, arguments);

        /// <summary>
        /// Runs a page step whose last lines refresh the page's commands: here the refresh stops on the
        /// WPF types (MessageBox) that the delete command names, after the step's own work is done.
        /// </summary>
        private static async Task UpToTheCommandsRefresh(Func<Task> step)
        {
            // Only a FileNotFoundException naming PresentationFramework is swallowed, whether
            // thrown directly or as the inner exception of a reflection call; any other failure
            // still fails the test.
            try
            {
                await step();
            }
            catch (Exception e) when ((e.InnerException ?? e) is System.IO.FileNotFoundException missing && missing.Message.Contains("PresentationFramework"))
            {
            }
        }

        [Fact]
        public async Task TheOcrPageListsTheCompanysFilesReadsOneMarksItTakenAndTakesAPushedFile()
        {
            using (var sendera = new SenderaServer())
            using (var ocr = new OcrServer())
            {
                sendera.Start();
                ocr.Start();
                // The company's email and number match Anna's Email and the Bulstat of the company
                // row saved below.
                int companyId = sendera.AddCompany("desk@hotel.test", "204567890");
                int fileId = sendera.AddFile(companyId, "card.jpg", Encoding.UTF8.GetBytes("Name=Ivan\nSurname=Petrov\nCardNumber=645123987"));
                ocr.AddClient("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
                using (var program = new LocalProgram((ConfigurationKey.OcrTokenUrl, ocr.TokenUrl), (ConfigurationKey.OcrServiceUrl, ocr.UploadUrl), (ConfigurationKey.SenderaBaseUrl, sendera.BaseUrl)))
                {
                    IUnityContainer container = program.Container;
                    var context = container.Resolve<IDataContext>();
                    Status current = context.Set<Status>().First(s => s.Identifier == (int)Telbebex.Core.Common.StatusCodeId.Current);
                    // The password is stored encrypted with the program's own Encrypt, while
                    // ValidateLogIn below is given the plain text.
                    IUser anna = new ExtendedUser { UserId = 100, Name = "Anna", Password = Telbebex.Core.Cryptography.Cryptography.Encrypt("pw"), Email = "desk@hotel.test", UserRoleId = 2, EntityStatus = current, StatusId = current.StatusId };
                    context.Set<ExtendedUser>().Add((ExtendedUser)anna);
                    context.Set<PelneLia>().Add(new PelneLia { CompanyId = 100, Name = "Hotel", Bulstat = "204567890", EntityStatus = current, StatusId = current.StatusId });
                    context.SaveChanges();
                    // The user and company rows are saved first so the log-in can find them.
                    container.Resolve<IUsersService>().ValidateLogIn(ref anna, "pw", out string message);

                    // GetOCRPartialCustomerServicesItem resolves the page's view model, then builds its
                    // WPF carousel (IdentityDocumentsCarouselPartial), which does not load here.
                    Assert.IsType<ExternalServicesManager>(container.Resolve<IExternalServicesManager>());
                    // The view model's type is looked up by full name in the module's assembly and
                    // built by the container, which supplies its dependencies.
                    object page = container.Resolve(typeof(ExternalServicesManager).Assembly.GetType("Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels.OCRDocumentReadingViewModel"));
                    // Initialzer is a Task-valued member of the page, and awaiting it lets the
                    // file listing finish before FilesRawResults is read.
                    await UpToTheCommandsRefresh(() => (Task)Get(page, "Initialzer"));
                    // Exactly one file is listed: the single one added to the company so far.
                    object image = Assert.Single((IEnumerable<object>)Get(page, "FilesRawResults"));
                    Assert.Equal(fileId, (int)Get(image, "FileId"));

                    // ReadImageDataAction (its method names MessageBox types): the OCR read of the selected
                    // file, then the file marked taken on the exchange.
                    var file = Get(image, "File");
                    // ReadDocumentDatas takes a generic list of the file's type, so a List of the
                    // runtime type of the image's File is built to hold it.
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(file.GetType()));
                    list.Add(file);
                    var service = new Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments.OCRIdentityDocumentsService(container);
                    var card = (await (Task<List<ReadedDocumentData>>)Call(service, "ReadDocumentDatas", list)).Single();
                    Assert.Equal(("Ivan", "645123987"), (card.Name, card.CardNumber));
                    await (Task)Call(image, "ChangeStatusToTaken");
                    // The server's record for the file reads 2 after the call, so the status
                    // change reached the exchange.
                    Assert.Equal(2, sendera.FileStatus(fileId));

                    // The hub's ReceiveFile(companyId, fileName, fileId) handler: the page's service reads
                    // the file by id and hands it to the page (Mono's HttpListener takes no WebSockets).
                    int pushedId = sendera.AddFile(companyId, "back.jpg", new byte[] { 1, 2, 3 });
                    // The task's result type is not named here, so the finished task's Result is
                    // read through reflection.
                    var reading = (Task)Call(Get(page, "_imagesService"), "GetUploadedFileImage", pushedId);
                    await reading;
                    object pushed = Get(reading, "Result");
                    // The Call runs inside the lambda, so its wrapped exception is raised within
                    // the wrapper's try.
                    await UpToTheCommandsRefresh(() => Task.FromResult(Call(page, "OnFileRecieved", "back.jpg", pushed, true)));
                    // The pushed file is appended after the listed one, so the ids come out in
                    // that order.
                    Assert.Equal(new[] { fileId, pushedId }, ((IEnumerable<object>)Get(page, "FilesRawResults")).Select(i => (int)Get(i, "FileId")));
                }
            }
        }

        [Fact]
        public void TheTVPushSendsTheRoomsOfTheActiveStaysAndTheirBills()
        {
            using (var tv = new DigitalVisionServer())
            {
                tv.Start();
                tv.AddAccount("hotel", "right");
                using (var program = new LocalProgram(
                    (ConfigurationKey.TVSystemConfigurationIsActive, true),
                    (ConfigurationKey.TVSystemConfiguration, "[{\"UserName\":\"hotel\",\"Password\":\"right\"}]"),
                    (ConfigurationKey.TVSystemBaseUrl, tv.BaseUrl)))
                {
                    IUnityContainer container = program.Container;
                    // The push at start reads the new, empty database; once it has logged in for the
                    // bills, the rows go in and a company switch runs the same push again.
                    Assert.True(SpinWait.SpinUntil(() => tv.SessionsOpened == 2, 10000));
                    var context = container.Resolve<IDataContext>();
                    var nights = new ServiceAndItem { ServiceAndItemId = 100, Identifier = ServiceAndItemsType.ReserveItem, Description = "Nights" };
                    var room = new Room { OperationItemId = 100, Number = "101", ServiceAndItem = nights, ServiceAndItemId = 100 };
                    var ivan = new Customer { CustomerId = 100, Name = "Ivan Petrov", Nationality = "Bulgaria", Gender = GenderType.Male };
                    // One active line of 80 × 2, so the bill sent for room 101 carries Price 160,
                    // the line total, while Quantity stays 2.
                    var detail = new OperationAccountDetail { OperationAccountDetailId = 100, StatusId = CommonStatuses.Active, Date = DateTime.Today, Price = 80, Quantity = 2, OperationItem = room, OperationItemId = 100 };
                    // The Room-type account is what gives the stay its titular, Ivan.
                    var account = new OperationAccount { OperationAccountId = 100, OperationAccountType = OperationAccountType.Room, Customer = ivan, CustomerId = 100, StatusId = CommonStatuses.Active };
                    account.AccountDetails.Add(detail);
                    // Yesterday to tomorrow spans today, and the state is Paid, which makes this a
                    // stay the push sends.
                    var stay = new Operation { OperationId = 100, FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(1), State = new OperationState { OperationStateId = 100, Identifier = (int)Telbebex.Hotel.Core.Common.OperationState.Paid }, OperationStateId = 100, OperationItem = room, OperationItemId = 100 };
                    stay.Accounts.Add(account);
                    // A stay in room 102 with no room account has no titular.
                    var other = new Room { OperationItemId = 101, Number = "102", ServiceAndItem = nights, ServiceAndItemId = 100 };
                    // Shares the stay's dates and its State instance, so only the missing Room
                    // account sets it apart.
                    var untitled = new Operation { OperationId = 101, FromDate = stay.FromDate, ToDate = stay.ToDate, State = stay.State, OperationStateId = 100, OperationItem = other, OperationItemId = 101 };
                    untitled.Accounts.Add(new OperationAccount { OperationAccountId = 101, OperationAccountType = OperationAccountType.Customer, Customer = ivan, CustomerId = 100, StatusId = CommonStatuses.Active });
                    // Named like Ivan's Nationality; its FullCode BGR is the value asserted in
                    // room 101's isFinal entry.
                    context.Set<Country>().Add(new Country { CountryId = 100, Name = "Bulgaria", Code = "BG", FullCode = "BGR" });
                    context.Set<Room>().Add(room);
                    context.Set<Room>().Add(other);
                    context.Set<Operation>().Add(stay);
                    context.Set<Operation>().Add(untitled);
                    context.SaveChanges();

                    // A null payload is enough here to make the push run again over the saved
                    // rows.
                    container.Resolve<IEventAggregator>().GetEvent<ActiveCompanyChangedEvent>().Publish(null);
                    // Waits up to 10 s for room 102 and for two bill entries before any value is
                    // read.
                    Assert.True(SpinWait.SpinUntil(() => tv.Rooms.ContainsKey("102") && tv.Bills.Count == 2, 10000));
                    Assert.Equal(("Ivan Petrov", "BGR", "г-н"), ((string)tv.Rooms["101"]["Titular"], (string)tv.Rooms["101"]["isFinal"], (string)tv.Rooms["101"]["Charge"]));
                    Assert.Null((string)tv.Rooms["102"]["Titular"]);
                    // The bill line's Name comes from the room's item Description, "Nights".
                    Assert.Equal(("Nights", 160m, 2), ((string)tv.Bills["101"][0]["Name"], (decimal)tv.Bills["101"][0]["Price"], (int)tv.Bills["101"][0]["Quantity"]));
                }
            }
        }
    }
}

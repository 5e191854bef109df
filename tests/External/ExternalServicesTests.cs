/*
 * Drives the program's OCR read and its TV push at start against local servers started in each
 * test. The OCR test builds the read service from the program's container and calls its non-public
 * document read twice through reflection. It checks the parsed card fields, and that the server
 * issued a second token once the first had aged out. The TV test configures a wrong password and
 * checks that the start-up push logs in but opens no session and sends no rooms or bills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments;
using Newtonsoft.Json;
using Telbebex.Stubs.OutsideServers;
using Unity;
using Xunit;

namespace Telbebex.Tests.External
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, and both test classes here join this
    /// collection, so their programs are never built concurrently.
    /// </summary>
    [Collection("Local configuration")]
    public class ExternalServicesTests
    {
        [Fact]
        public async Task AnOcrReadGivesTheCardsFieldsAndAfterTheTokenExpiresFetchesANewOneAndStillReads()
        {
            using (var ocr = new OcrServer(1))
            {
                ocr.Start();
                ocr.AddClient("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
                // The server is started and its client registered before the program is built, so
                // the token and upload URLs given to the program already answer.
                using (var program = new LocalProgram((ConfigurationKey.OcrTokenUrl, ocr.TokenUrl), (ConfigurationKey.OcrServiceUrl, ocr.UploadUrl)))
                {
                    IUnityContainer container = program.Container;
                    // GetOCRPartialCustomerServicesItem builds a WPF view for its page, whose read
                    // (OCRDocumentReadingViewModel.ReadImageDataAction) hands the selected image to this service.
                    Assert.IsType<ExternalServicesManager>(container.Resolve<IExternalServicesManager>());
                    var service = new OCRIdentityDocumentsService(container);
                    // ReadDocumentDatas is non-public and its file type is not named here, so both
                    // come from reflection: the element type is the generic argument of the
                    // method's first parameter.
                    MethodInfo readDocuments = typeof(OCRIdentityDocumentsService).GetMethod("ReadDocumentDatas", BindingFlags.Instance | BindingFlags.NonPublic);
                    Type fileType = readDocuments.GetParameters()[0].ParameterType.GetGenericArguments()[0];
                    Array files = Array.CreateInstance(fileType, 1);
                    string text = "Name=Ivan\nSurname=Petrov\nCardNumber=645123987\nEGN=8001011234\nExpiryDate=01.05.2030";
                    // Round-tripping an anonymous object through JSON creates an instance of that
                    // element type with FileName and DataFiles set, where DataFiles is the Base64
                    // of the key=value lines that come back as the card's fields.
                    files.SetValue(JsonConvert.DeserializeObject(JsonConvert.SerializeObject(new { FileName = "card.jpg", DataFiles = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) }), fileType), 0);
                    Func<Task<List<ReadedDocumentData>>> read = () => (Task<List<ReadedDocumentData>>)readDocuments.Invoke(service, new object[] { files });

                    var card = (await read()).Single();
                    Assert.Equal(("Ivan", "Petrov", "645123987", "8001011234", "01.05.2030"), (card.Name, card.Surname, card.CardNumber, card.EGN, card.ExpiryDate));

                    // Waiting 1200 ms lets the first token age out, so the second read must fetch
                    // another, which makes TokensIssued 2 rather than 1.
                    await Task.Delay(1200);
                    Assert.Equal("645123987", (await read()).Single().CardNumber);
                    Assert.Equal(2, ocr.TokensIssued);
                }
            }
        }

        [Fact]
        public void TheTVPushAtStartWithAWrongPasswordGetsNoSessionAndSendsNothing()
        {
            using (var tv = new DigitalVisionServer())
            {
                tv.Start();
                tv.AddAccount("hotel", "right");
                using (var program = new LocalProgram(
                    (ConfigurationKey.TVSystemConfigurationIsActive, true),
                    (ConfigurationKey.TVSystemConfiguration, "[{\"UserName\":\"hotel\",\"Password\":\"wrong\"}]"),
                    (ConfigurationKey.TVSystemBaseUrl, tv.BaseUrl)))
                {
                    IUnityContainer container = program.Container;
                    // One log-in before the rooms and one before the bills.
                    Assert.True(SpinWait.SpinUntil(() => tv.Logins == 2, 10000));
                    Assert.Equal(0, tv.SessionsOpened);
                    Assert.Empty(tv.Rooms);
                    Assert.Empty(tv.Bills);
                }
            }
        }
    }
}

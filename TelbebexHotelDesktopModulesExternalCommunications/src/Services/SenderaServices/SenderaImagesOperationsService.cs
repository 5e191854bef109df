/*
 * Talks to a file exchange service on behalf of the active user's email and company: it lists and
 * fetches uploaded files over HTTP, changes their status, and listens on a SignalR hub for newly
 * received files. The constructor reads the base address plus the user's email and company Bulstat
 * from resolved services. Each HTTP method first calls SetCompanyExternalId, which looks up the
 * service's numeric company id and keeps it once known. Subscribe opens a WebSockets-only hub
 * connection whose ReceiveFile handler fetches the file and hands it to the callback, and Start
 * keeps retrying after failures and closes.
 */
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera;
using Unity;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices
{
    class SenderaImagesOperationsService
    {
        private readonly IUnityContainer _container;

        private readonly string _identityUser;
        private readonly string _identityCompany;
        private readonly string _baseUrl;
        /// <summary>
        /// Zero means the service's company id is not yet known; SetCompanyExternalId fills it in.
        /// </summary>
        private int _identityCompanyId = 0;
        private HubConnection _connection;

        public SenderaImagesOperationsService(IUnityContainer container)
        {
            _container = container;
            // Fallback address when local configuration holds no string under SenderaBaseUrl.
            _baseUrl = _container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKey.SenderaBaseUrl) as string ?? "https://files-exchange.example";
            var user = _container.Resolve<IUsersService>().ActiveUser as IExtendedUser;
            // The email used for every request and the hub comes from the database copy of the
            // active user.
            var dbUser = _container.Resolve<IUsersDatabaseServiceBase>().GetContextUser(user) as IExtendedUser;
            // The Bulstat of this company is sent as companyEIK in the company id lookup.
            var company = _container.Resolve<ICompaniesDatabaseService>().GetActivePelneLia();

            _identityUser = dbUser.Email;
            _identityCompany = company.Bulstat;
        }

        public SenderaImagesOperationsService(IUnityContainer container, Action<string, FileResultDTO, bool> _onFileRecieved) : this(container)
        {
            // A null callback becomes a no-op so the ReceiveFile handler can always call it; the
            // hub subscription starts during construction.
            _onFileRecieved ??= (p, k, v) => { };
            Subscribe(_onFileRecieved);
        }

        internal async Task<IEnumerable<FileResultDTO>> GetImages()
        {
            await SetCompanyExternalId(_identityUser, _identityCompany);

            try
            {
                var httpClient = new HttpClient();

                // If the company id lookup failed, companyId=0 is sent.
                HttpResponseMessage response = await httpClient.GetAsync($"{_baseUrl}/exchange/api/files/getAllFiles?email={_identityUser}&companyId={_identityCompanyId}");
                
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<IEnumerable<FileResultDTO>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                
            }

            // Failure gives an empty sequence, not null, unlike GetUploadedFileImage.
            return Enumerable.Empty<FileResultDTO>();
        }

        internal async Task<FileResultDTO> GetUploadedFileImage(int fileId)
        {
            await SetCompanyExternalId(_identityUser, _identityCompany);

            try
            {
                var httpClient = new HttpClient();
                HttpResponseMessage response = await httpClient.GetAsync($"{_baseUrl}/exchange/api/files/getFileById?email={_identityUser}&id={fileId}");

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<FileResultDTO>(await response.Content.ReadAsStringAsync());
                    // The id is set from the argument, overriding any id in the response.
                    result.Id = fileId;
                    return result;
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Being async void, callers cannot await it; calling it again disposes the current
        /// connection and replaces the handler with the new callback.
        /// </summary>
        public async void Subscribe(Action<string, FileResultDTO, bool> action)
        {
            var filesUrl = _baseUrl + "/exchange/filehub" + "?username=" + _identityUser;

            if (_connection != null)
                await _connection.DisposeAsync();

            // Create the connection
            _connection = new HubConnectionBuilder()
                .WithUrl(filesUrl, (HttpConnectionOptions options) =>
                {
                    // SignalR allows skipping negotiation only with the WebSockets transport, so
                    // both settings go together.
                    options.SkipNegotiation = true;
                    options.Transports = HttpTransportType.WebSockets;
                })
                .Build();

            // Add the code that will handle a received file
            _connection.On("ReceiveFile", async (int companyId, string fileName, int fileId) =>
            {
                // The hub's companyId is ignored; file can be null when the fetch fails, and the
                // callback always receives true.
                var file = await GetUploadedFileImage(fileId);
                
                action(fileName, file, true);
            });

            // Add the code that will handle on closing event
            _connection.Closed += ConnectionClosed;

            // Start the connection
            Start();
        }

        private async Task ConnectionClosed(Exception arg)
        {
            // The message is null when the connection closed without an error.
            System.Diagnostics.Trace.WriteLine(arg?.Message, "info");

            // Start is async void, so this task finishes as soon as Start begins rather than when
            // the connection is up.
            await Task.Factory.StartNew(() =>
            {
                Start();
            });
        }

        private async void Start()
        {
            try
            {
                await _connection.StartAsync();
            }
            catch (Exception ex)
            {
                // In case of any error, while the connection is not established, retry it after 5 seconds.                
                await Task.Delay(TimeSpan.FromSeconds(5D));
                // There is no limit on attempts; each failure schedules another try.
                Start();
            }
        }

        private async Task SetCompanyExternalId(string identityUser, string identityCompany)
        {
            int identityCompanyId;

            // Every caller passes the _identityCompany field itself, so in practice only a nonzero
            // id skips the lookup.
            if (this._identityCompanyId != 0 && _identityCompany == identityCompany)
                return;

            try
            {
                var httpClient = new HttpClient();

                // The request is built from the fields, not from the parameters.
                HttpResponseMessage response =
                    await httpClient.GetAsync(_baseUrl + "/api/companies/" +
                                              "GetCompanyId?email=" + _identityUser + "&companyEIK=" +
                                              _identityCompany);

                // The body must parse as an integer; otherwise the id stays 0 and the lookup
                // repeats on the next call.
                if (response.IsSuccessStatusCode && Int32.TryParse(await response.Content.ReadAsStringAsync(),
                    out identityCompanyId))
                {
                    this._identityCompanyId = identityCompanyId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        internal async Task ChangeFileStatus(int fileId, Enums.FilesStatusTypes status)
        {
            await SetCompanyExternalId(_identityUser, _identityCompany);

            try
            {
                var httpClient = new HttpClient();
                // The Basic credential is the base64 of the user's email alone.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(_identityUser)));

                HttpContent contentPost = new StringContent(JsonConvert.SerializeObject(new
                {
                    companyId = this._identityCompanyId,
                    fileId = fileId,
                    status = status
                }), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await httpClient.PostAsync(_baseUrl + "/exchange/api/files/updateFileStatus", contentPost);

                if (response.IsSuccessStatusCode)
                {
                    // The response body is read but not used, and failures of any kind are
                    // silently ignored.
                    string res = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}

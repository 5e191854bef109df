/*
 * Sends identity-document images to an OCR web service and returns the data it read. The
 * constructor takes the service and token addresses from local configuration, falling back to a
 * built-in service address, and builds an OCRAuthentication. ReadDocumentDatas gets a token, posts
 * all images as multipart form data with a bearer header, and on a 401 forces a new token and
 * posts once more; any other failure, or any exception inside the try, gives null.
 */
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.OCRDocuments
{
    public class OCRIdentityDocumentsService
    {
        private readonly IUnityContainer _container;
        private readonly OCRAuthentication _authService;
        private readonly string _serviceUrl;

        public OCRIdentityDocumentsService(IUnityContainer container)
        {
            _container = container;
            var configuration = _container.Resolve<IConfigurationServiceBase>();
            // A null token address is passed on, and OCRAuthentication then uses its own default.
            _serviceUrl = configuration.GetLocalConfiguration(ConfigurationKey.OcrServiceUrl) as string ?? "https://ocr-service.example/home/UploadIdFiles";
            _authService = new OCRAuthentication(configuration.GetLocalConfiguration(ConfigurationKey.OcrTokenUrl) as string);
        }

        internal async Task<List<ReadedDocumentData>> ReadDocumentDatas(IEnumerable<FileResultDTO> imagesDatas)
        {
            // Awaited outside the try, so an OCRException from GetToken reaches the caller; a null
            // token instead fails at token.AccessToken inside the try and ends in null.
            var token = await _authService.GetToken();
            try
            {
                var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);

                // Builds fresh content for each post, so the retry after a 401 sends the same
                // files again.
                MultipartFormDataContent CreateFilesContent()
                {
                    var multiContent = new MultipartFormDataContent();
                    foreach (var imageData in imagesDatas)
                    {
                        // DataFiles must be base64 text; anything else throws and the method
                        // returns null.
                        byte[] imageBytes = Convert.FromBase64String(imageData.DataFiles);
                        var image = new ByteArrayContent(imageBytes);

                        // The MIME subtype is the last dot-separated part of the name, for example
                        // "passport.jpg" gives "image/jpg"; a name without a dot uses the whole
                        // name.
                        image.Headers.Add("Content-Type", "image/" + imageData.FileName.Split('.').Last());
                        // All images share the form field name "files".
                        multiContent.Add(image, "files", imageData.FileName);
                    }

                    return multiContent;
                }

                HttpResponseMessage responseMessage = await client.PostAsync(_serviceUrl, CreateFilesContent());

                if (responseMessage.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<ReadedDocumentData>>(await responseMessage.Content.ReadAsStringAsync());
                }
                else if(responseMessage.StatusCode== HttpStatusCode.Unauthorized)
                {
                    // Forces a new token, bypassing the cache, and replaces the header before the
                    // single retry.
                    token = await _authService.GetToken(true);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
                    responseMessage = await client.PostAsync(_serviceUrl, CreateFilesContent());
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<ReadedDocumentData>>(await responseMessage.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return null;
        }

    }
}

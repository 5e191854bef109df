using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.Sendera;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers.OCRDocuments;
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

        public OCRIdentityDocumentsService(IUnityContainer container)
        {
            _container = container;
            _authService = new OCRAuthentication();
        }

        internal async Task<List<ReadedDocumentData>> ReadDocumentDatas(IEnumerable<FileResultDTO> imagesDatas)
        {
            var token = await _authService.GetToken();
            try
            {
                var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);

                var multiContent = new MultipartFormDataContent();
                foreach (var imageData in imagesDatas)
                {
                    byte[] imageBytes = Convert.FromBase64String(imageData.DataFiles);
                    var image = new ByteArrayContent(imageBytes);

                    image.Headers.Add("Content-Type", "image/" + imageData.FileName.Split('.').Last());
                    multiContent.Add(image, "files", imageData.FileName);
                }

                HttpResponseMessage responseMessage = await client.PostAsync("https://ocr-service.example/home/UploadIdFiles", multiContent);

                if (responseMessage.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<List<ReadedDocumentData>>(await responseMessage.Content.ReadAsStringAsync());
                    return result;
                }
                else if(responseMessage.StatusCode== HttpStatusCode.Unauthorized)
                {
                    token = await _authService.GetToken(true);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
                    responseMessage = await client.GetAsync("https://ocr-service.example/home/UploadIdFiles");
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<List<ReadedDocumentData>>(await responseMessage.Content.ReadAsStringAsync());
                        return result;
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

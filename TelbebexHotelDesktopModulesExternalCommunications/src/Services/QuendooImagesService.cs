/*
 * Fetches image bytes by code, using a list of code-to-source entries built from property data and
 * an in-memory cache of downloaded bytes. GetImageByCode loads the source list when the code is
 * unknown, then downloads and caches that code's image if it is not cached yet.
 * InitializeImageSources sends one request per distinct ApiKey among the user's active locations,
 * and FillImagesCache downloads a single image over HTTP. When a code has no source or its
 * download fails, callers get a one-byte array instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.AdditionalDTOs;
using Unity;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using Telbebex.Hotel.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    /// <see cref="IQuendooImagesService"/>
    public class QuendooImagesService : QuendooBaseService, IQuendooImagesService
    {
        private readonly IUnityContainer container;
        /// <summary>
        /// Known code-to-source entries; entries are only appended, never replaced, so the first
        /// source seen for a code is kept.
        /// </summary>
        private readonly List<ImageSourceDTO> _imageSources;

        // Quendoo images cache
        private readonly IDictionary<string, byte[]> _imagesCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuendooImagesService"/> class.
        /// </summary>
        /// <param name="container">Unity container.</param>
        public QuendooImagesService(IUnityContainer container) : base(container)
        {
            container = container;
            // A ConcurrentDictionary backs the cache so that overlapping calls can read and write
            // it.
            _imagesCache = new ConcurrentDictionary<string, byte[]>();
            _imageSources = new List<ImageSourceDTO>();
        }

        /// <inheritdoc/>
        public async Task<byte[]> GetImageByCode(string code)
        {
            // An unknown code triggers a reload of all sources, so every lookup of a code that
            // stays unknown repeats the requests.
            if (_imageSources is null || !_imageSources.Any(p => p.Code == code))
            {
                await InitializeImageSources();
            }

            if (!_imageSources.Any(p => p.Code == code))
            {
                // Codes without a source yield a one-byte array rather than null; a failed
                // download below returns the same.
                return new byte[1];
            }

            // Once cached, the bytes are served from memory and not downloaded again.
            if (!_imagesCache.ContainsKey(code))
            {
                await FillImagesCache(code);
            }

            if (!_imagesCache.ContainsKey(code))
            {
                return new byte[1];
            }

            return _imagesCache[code];
        }

        private async Task FillImagesCache(string code)
        {
            using (var client = new HttpClient())
            {
                var requestSource = _imageSources.FirstOrDefault(p => p.Code == code)?.IconSource;
                // With no source for the code the cache is left untouched, which GetImageByCode
                // turns into its one-byte result.
                if (string.IsNullOrEmpty(requestSource))
                {
                    return;
                }

                var response = await client.GetAsync(requestSource);

                // Any status other than 200 OK leaves the code uncached, so a later call tries
                // again.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }

                if (_imagesCache.ContainsKey(code))
                {
                    _imagesCache[code] = await response.Content.ReadAsByteArrayAsync();
                }
                else
                {
                    _imagesCache[code] = await response.Content.ReadAsByteArrayAsync();
                }
            }
        }

        private async Task InitializeImageSources()
        {
            using (var client = new HttpClient())
            {
                var locations = await container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();
                // Locations that share an ApiKey are grouped so each key is requested only once;
                // inactive locations and those without a key are skipped.
                var groupedLocations = locations.Where(l => l.IsActive && l.ApiKey != null).GroupBy(location => location.ApiKey).ToDictionary(group => group.Key, group => group.ToList());
                foreach (var locationGroup in groupedLocations)
                {
                    var requestSource = GenerateRequestURL(PropertyGetEndPointComponent, locationGroup.Key);
                    // The request asks for the booking_ota_codes property only.
                    var composedSource = requestSource + "&names=booking_ota_codes";

                    var response = await client.GetAsync(composedSource);
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        continue;
                    }

                    DataDTO data = null;
                    string content = await response.Content.ReadAsStringAsync();
                    // JSON that is malformed or does not match the expected shape skips this key
                    // and moves on to the next.
                    try 
                    {
                        if (!string.IsNullOrEmpty(content))
                        {
                            data = JsonConvert.DeserializeObject<DataDTO>(content);
                        }
                    }
                    catch (JsonSerializationException)
                    {
                        continue;
                    }
                    catch (JsonReaderException)
                    {
                        continue;
                    }

                    // Empty content leaves data null, which ends the whole method and skips any
                    // remaining keys.
                    if (data is null)
                    {
                        return;
                    }

                    foreach (var dto in data.ImageSources.Sources)
                    {
                        // Codes that are already known keep their existing entry.
                        if (!_imageSources.Any(p => p.Code == dto.Code))
                        {
                            _imageSources.Add(dto);
                        }
                    }

                    data = null;
                }
            }
        }
    }
}
